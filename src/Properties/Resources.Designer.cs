namespace Telvovio.Support.DocumentEngine.Properties {
    /// <summary>
    ///   A lokalizált karakterláncok kereséséhez használt erősen típusos erőforrásosztály.
    /// </summary>
    // Ezt az osztályt a ResGen, illetve a Visual Studio hozta létre automatikusan.
    // Ha módosítani szeretné, ne ResGen.exe eszközt használjon, hanem módosítsa a .ResX fájlt, és futtassa újból a ResGen
    // parancsot (akkor is ha Visual Studióval készíti a projektet), vagy töltse újra a Visual Studio projektet.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Visszaadja a Resources Manager osztály által használt gyorsítótárban tárolt ResourceManager példányt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telvovio.Support.DocumentEngine.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Felülbírálja a jelenlegi szál CurrentUICulture tulajdonságát az összes
        ///   erőforrás-hozzárendelés kereséséhez az aktuális szál kultúrájának erőforrásaként használandó.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string MSOpenXml {
            get {
                return ResourceManager.GetString("MSOpenXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string OpenOffice {
            get {
                return ResourceManager.GetString("OpenOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string PdfForm {
            get {
                return ResourceManager.GetString("PdfForm", resourceCulture);
            }
        }

        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string S602Xml {
            get {
                return ResourceManager.GetString("S602Xml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string SeparatedText {
            get {
                return ResourceManager.GetString("SeparatedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Egy lokalizált sztring keresése.
        /// </summary>
        internal static string XmlDocument {
            get {
                return ResourceManager.GetString("XmlDocument", resourceCulture);
            }
        }
    }
}
