namespace Engineering.Instrument
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource
    {
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        public Resource()
        {
        }
        public class Attribute
        {
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            private Attribute()
            {
            }
        }
        public class String
        {
            // aapt resource value: 0x7f020000
            public static int library_name = 2130837504;
            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            private String()
            {
            }
        }
    }
}
