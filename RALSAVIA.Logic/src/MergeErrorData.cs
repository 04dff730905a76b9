/*
 * A conflict met while merging, shown to the user in the merge conflicts list: what was merged
 * (scheme or signal), under which name it was kept, and what happened.
 */
namespace Ixrano.RALSAVIA.Logic
{
    public class MergeErrorData
    {
        public MergeErrorData(string itemName, string message)
        {
            ItemName = itemName;
            Message = message;
        }

        public string ItemName { get; }

        public string Message { get; }

        public override string ToString() => ItemName + ": " + Message;
    }
}
