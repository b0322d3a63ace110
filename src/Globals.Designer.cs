namespace EmailArchive
{
    using System;
    using Microsoft.Office.Tools.Outlook;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
    internal sealed partial class Globals
    {
        
        private static global::Microsoft.Office.Tools.Outlook.Factory _factory;
        
        private Globals()
        {
        }
        
        internal static EmailArchive.EmailArchiveAddIn EmailArchiveAddIn
        {
            get
            {
                return EmailArchive.EmailArchiveAddIn._EmailArchiveAddIn;
            }
            set
            {
                if ((EmailArchive.EmailArchiveAddIn._EmailArchiveAddIn == null))
                {
                    EmailArchive.EmailArchiveAddIn._EmailArchiveAddIn = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static Microsoft.Office.Tools.Outlook.Factory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                if ((_factory == null))
                {
                    _factory = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if ((_ThisRibbonCollection == null))
                {
                    _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }
        
        internal static ThisFormRegionCollection FormRegions
        {
            get
            {
                if ((_ThisFormRegionCollection == null))
                {
                    _ThisFormRegionCollection = new ThisFormRegionCollection(EmailArchive.EmailArchiveAddIn.GetFormRegions());
                }
                return _ThisFormRegionCollection;
            }
        }
    }
}
