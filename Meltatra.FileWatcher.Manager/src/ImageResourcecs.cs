/*
 * Gives typed access to the three status bitmaps held in the ImageResourcecs resources embedded in
 * this assembly. FormMain shows them for the stopped, running and inactive service states. One
 * ResourceManager is created on first use and then reused. Each bitmap property asks it for an
 * entry by name, using Culture when set and otherwise the current UI culture.
 */
namespace Meltatra.FileWatcher.Manager
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ImageResourcecs {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImageResourcecs() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created lazily on the first property access and cached in resourceMan for later
                // calls.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Meltatra.FileWatcher.Manager.ImageResourcecs", typeof(ImageResourcecs).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Null by default, which makes lookups use the thread's current UI culture.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap DisableStatus {
            get {
                // A name absent from the resources gives null, and the cast then returns null, so
                // the picture box shows no image.
                object obj = ResourceManager.GetObject("DisableStatus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap StartStatus {
            get {
                object obj = ResourceManager.GetObject("StartStatus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap StopStatus {
            get {
                object obj = ResourceManager.GetObject("StopStatus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
