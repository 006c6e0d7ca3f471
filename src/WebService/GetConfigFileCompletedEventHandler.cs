namespace ZendeLor.WebService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetConfigFileCompletedEventHandler(object sender, GetConfigFileCompletedEventArgs e);
}
