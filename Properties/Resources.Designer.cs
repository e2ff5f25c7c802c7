namespace Pelridex.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the surname lists that PersonNameAnalysis splits
    ///   on Environment.NewLine, one surname a line.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Pelridex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string surnamesSimplified {
            get {
                return ResourceManager.GetString("surnamesSimplified", resourceCulture);
            }
        }
        
        internal static string surnamesTraditional {
            get {
                return ResourceManager.GetString("surnamesTraditional", resourceCulture);
            }
        }
        
        internal static string JapaneseSurnames {
            get {
                return ResourceManager.GetString("JapaneseSurnames", resourceCulture);
            }
        }
    }
}
