/*
 * Byte-coded meta commands numbered 0 to 7 without gaps.
 */
namespace Obvavia.Ecus
{
    internal enum MetaCommand : byte
    {
        /// <summary>
        /// Value 0 is a named member here, so default(MetaCommand) equals DeclareMetaVersion.
        /// </summary>
        DeclareMetaVersion          = 0,
        DeclareSchemaScopes         = 1,
        DeclareSchemaSubScopes      = 2,
        DeclareScope                = 3,
        SetSchemaScope              = 4,
        EnterSchemaScope            = 5,
        ExitSchemaScope             = 6,
        Unit                        = 7
    }
}
