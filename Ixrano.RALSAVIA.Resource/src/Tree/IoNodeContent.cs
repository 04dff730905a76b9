/*
 * Tree node content holding the string of one BICTIO attribute of a Content child. Unlike the
 * function object content, its reference has a public setter.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using Ixrano.RALSAVIA.Resource.Protocol;
using Ixrano.RALSAVIA.Resource.IO;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Tree
{
    class IoNodeContent : NodeContent, IIoNodeContent
    {
        internal IoNodeContent(string name)
        {
            RalsaviaIoRef = name;
        }
        public string RalsaviaIoRef
        {
            get;
            set;
        }
    }
}
