/*
 * Extends the IO data contract with a read-only IxranoState value.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IIxranoStateIOData : IIOData
    {
        IxranoState IxranoState { get; }
    }
}
