/*
 * What was read from the connected control unit before a project is configured for it: its
 * complete number (summary row), the identifiers of the signals it has, its supported features
 * (the operators it offers), its BIC language version, its product type and its serial number.
 */
using Ixrano.RALSAVIA.Infrastructure;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    public class InformationFromProduct
    {
        public InformationFromProduct(string summaryRow, string idRow, string options, string masterSoftwareVersion, ProductType productType, string serialNumber)
        {
            SummaryRow = summaryRow;
            IdRow = idRow;
            Options = options;
            MasterSoftwareVersion = masterSoftwareVersion;
            ProductType = productType;
            SerialNumber = serialNumber;
        }

        /// <summary>The complete number of the control unit.</summary>
        public string SummaryRow { get; }

        /// <summary>The identifiers of the signals the control unit has (hexadecimal, comma separated).</summary>
        public string IdRow { get; }

        /// <summary>The supported features (XML naming the operators), or null when the unit reports none.</summary>
        public string Options { get; }

        /// <summary>The BIC language version of the control unit, "a.b.c.d".</summary>
        public string MasterSoftwareVersion { get; }

        public ProductType ProductType { get; }

        public string SerialNumber { get; }
    }
}
