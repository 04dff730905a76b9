using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Specifies the type of a functional object.
    /// </summary>
    [Serializable]
    public enum FunctionObjectType : byte
    {
        // NOTE to implementers: If you change this file you probably 
        // need to change the SPL TABLE in BodyworkInterfaceProgramProtocolVersions.json!
        
        /// <summary>
        /// Retrieves a Ixrano-defined functional object.
        /// </summary>
        IxranoDefined = 0,

        /// <summary>
        /// Retrieves a User-defined functional object.
        /// </summary>
        UserDefined = 1
    }
}
