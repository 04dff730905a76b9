namespace Ixrano.RALSAVIA.Logic
{
    public class MergeInformation
    {
    }
}
