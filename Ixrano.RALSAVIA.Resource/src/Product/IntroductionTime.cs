/*
 * Reads an introduction-time node on every property access instead of caching values. RequiredFpcs
 * builds a new list on each call from the FPC children of the first RequiredFPCs child.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Product
{
    internal class IntroductionTime : IIntroductionTime
    {
        private readonly IPLC _introductionTime;

        internal IntroductionTime(IPLC introductionTime)
        {
            _introductionTime = introductionTime;
        }

        /// <summary>
        /// .Value throws when SOP has no numeric value, and the long is then narrowed to uint.
        /// </summary>
        public uint Sop => (uint)_introductionTime.GetAttribute("SOP").ToLong().Value;

        public string EcuReference => _introductionTime.GetAttribute("Ecu").ToString();
      
        public List<IFpc> RequiredFpcs
        {
            get
            {
                var fpcs = new List<IFpc>();
                var requiredFpcs =
                    _introductionTime.Children.FirstOrDefault(c => c.Type.Equals("RequiredFPCs"));
                // With no RequiredFPCs child, an empty list is returned rather than null.
                if (requiredFpcs != null)
                {
                    fpcs.AddRange(requiredFpcs.Children.
                        Where(c => c.Type.Equals("FPC")).
                        Select(child => new Fpc(child)));
                }

                return fpcs;
            }
        }
    }
}
