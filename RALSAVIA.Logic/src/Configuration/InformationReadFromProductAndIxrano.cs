/*
 * The information read from the control unit together with the BIC program read from it and the
 * project file stored for that program on the Ixrano server (null or empty when there is none).
 */
using Obvavia;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    public class InformationReadFromProductAndIxrano : InformationFromProduct
    {
        public InformationReadFromProductAndIxrano(byte[] bicFileBuffer, IBicProgram bicProgram, InformationFromProduct informationFromProduct)
            : base(informationFromProduct.SummaryRow, informationFromProduct.IdRow, informationFromProduct.Options,
                informationFromProduct.MasterSoftwareVersion, informationFromProduct.ProductType, informationFromProduct.SerialNumber)
        {
            BicFileBuffer = bicFileBuffer;
            BicProgram = bicProgram;
        }

        public byte[] BicFileBuffer { get; }

        public IBicProgram BicProgram { get; }
    }
}
