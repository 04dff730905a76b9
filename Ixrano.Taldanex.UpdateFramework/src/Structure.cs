using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public partial class Structure {
    
    private object itemField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("IncrementInfo", typeof(StructureIncrementInfo))]
    [System.Xml.Serialization.XmlElementAttribute("UpdateFilePath", typeof(string))]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class StructureIncrementInfo {
    
    private string taldanex3DataBasePathField;
    
    private string ralsaviaDatabasePathField;

    private string psmDataBasePathField;

    private string reconfigDatabasePathField;
    
    private string mediaField;
    
    /// <remarks/>
    public string Taldanex3DataBasePath {
        get {
            return this.taldanex3DataBasePathField;
        }
        set {
            this.taldanex3DataBasePathField = value;
        }
    }
    
    /// <remarks/>
    public string RalsaviaDatabasePath {
        get {
            return this.ralsaviaDatabasePathField;
        }
        set {
            this.ralsaviaDatabasePathField = value;
        }
    }

    /// <remarks/>
    public string PsmDataBasePath
    {
        get
        {
            return this.psmDataBasePathField;
        }
        set
        {
            this.psmDataBasePathField = value;
        }
    }

    /// <remarks/>
    public string ReconfigDatabasePath
    {
        get
        {
            return this.reconfigDatabasePathField;
        }
        set
        {
            this.reconfigDatabasePathField = value;
        }
    }

    /// <remarks/>
    public string Media {
        get {
            return this.mediaField;
        }
        set {
            this.mediaField = value;
        }
    }
}
