/*
 * Reads an error code's NamePresentation, Identifier and Description attributes from an IPLC node
 * once, at construction. ToString is called on the first two without a null check; if GetAttribute
 * returns null for Description, that property stays null.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource
{
    internal class ErrorCode : IErrorCode
    {
        internal ErrorCode(IPLC errorCode)
        {
            NamePresentation = errorCode.GetAttribute("NamePresentation").ToString();
            Identifier = errorCode.GetAttribute("Identifier").ToString();
            Description = errorCode.GetAttribute("Description")?.ToString();
        }

        public string NamePresentation { get; }

        public string Identifier { get; }

        public string Description { get; }
    }
}
