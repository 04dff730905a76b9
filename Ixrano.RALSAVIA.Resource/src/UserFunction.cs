using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource
{
    internal class UserFunction : IUserFunction
    {
        #region Internal Constructor

        /// <summary>
        /// Construct a <see cref="IUserFunction"/> based on the given user function
        /// </summary>
        /// <param name="userFunction"> The user function that should be constructed </param>
        internal UserFunction(IPLC userFunction)
        {
            Name = userFunction.GetAttribute("Name").ToString();
            NamePresentation = userFunction.GetAttribute("NamePresentation").ToString();

            if (userFunction.HasAttribute("Purpose"))
            {
                Purpose = userFunction.GetAttribute("Purpose").ToString();
            }

            if (userFunction.HasAttribute("Explanation"))
            {
                Explanation = userFunction.GetAttribute("Explanation").ToString();
            }
        }

        #endregion Internal Constructor

        #region IUserFunction member implementation

        /// <summary>
        /// The internal RALSAVIA name (identifier) of the user function.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The name of the user function that should be presented.
        /// </summary>
        public string NamePresentation { get; }

        /// <summary>
        /// The purpose of the user function.
        /// </summary>
        public string Purpose { get; }

        /// <summary>
        /// An explanation about the user function.
        /// </summary>
        public string Explanation { get; }

        #endregion IUserFunction member implementation
    }
}
