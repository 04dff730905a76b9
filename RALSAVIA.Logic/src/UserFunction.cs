/*
 * Wraps a resource user function and passes on its name, display name, purpose and explanation
 * unchanged.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic
{
    public class UserFunction
    {
        readonly IUserFunction _resourceUserFunction;

        public UserFunction(IUserFunction userFunction)
        {
            _resourceUserFunction = userFunction;
        }

        public string Name => _resourceUserFunction.Name;
        public string NamePresentation => _resourceUserFunction.NamePresentation;
        public string Purpose => _resourceUserFunction.Purpose;
        public string Explanation => _resourceUserFunction.Explanation;

        public override bool Equals(object obj)
        {
            if (!(obj is UserFunction userFunction))
            {
                return false;
            }

            // Two wrappers are equal when their Names match, whatever the other fields hold;
            // GetHashCode hashes Name so that it follows the same rule.
            return userFunction.Name == Name;
        }
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }


    }

}
