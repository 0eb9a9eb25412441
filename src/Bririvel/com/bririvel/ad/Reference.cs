namespace Bririvel.com.bririvel.ad {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.312")]
    public delegate void GetSimpleAdCompletedEventHandler(object sender, GetSimpleAdCompletedEventArgs e);
}
