using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GlobalConfiguration.My.Resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode()] internal sealed class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")] internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GlobalConfiguration.My.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")] internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap airport
        {
            get
            {
                object obj = ResourceManager.GetObject("airport", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap bank
        {
            get
            {
                object obj = ResourceManager.GetObject("bank", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap calculator
        {
            get
            {
                object obj = ResourceManager.GetObject("calculator", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap car
        {
            get
            {
                object obj = ResourceManager.GetObject("car", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap caravan
        {
            get
            {
                object obj = ResourceManager.GetObject("caravan", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap castle
        {
            get
            {
                object obj = ResourceManager.GetObject("castle", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap coins
        {
            get
            {
                object obj = ResourceManager.GetObject("coins", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap college
        {
            get
            {
                object obj = ResourceManager.GetObject("college", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap computer
        {
            get
            {
                object obj = ResourceManager.GetObject("computer", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap counterstrike
        {
            get
            {
                object obj = ResourceManager.GetObject("counterstrike", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap currency
        {
            get
            {
                object obj = ResourceManager.GetObject("currency", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("diagram", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap diamond
        {
            get
            {
                object obj = ResourceManager.GetObject("diamond", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap earth
        {
            get
            {
                object obj = ResourceManager.GetObject("earth", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap fuel
        {
            get
            {
                object obj = ResourceManager.GetObject("fuel", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap gavel
        {
            get
            {
                object obj = ResourceManager.GetObject("gavel", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap gold
        {
            get
            {
                object obj = ResourceManager.GetObject("gold", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap internet
        {
            get
            {
                object obj = ResourceManager.GetObject("internet", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap internet_1
        {
            get
            {
                object obj = ResourceManager.GetObject("internet_1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap resource20
        {
            get
            {
                object obj = ResourceManager.GetObject("resource20", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap resource21
        {
            get
            {
                object obj = ResourceManager.GetObject("resource21", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap resource22
        {
            get
            {
                object obj = ResourceManager.GetObject("resource22", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
