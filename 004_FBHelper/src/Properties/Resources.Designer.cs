namespace FBHelper.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("FBHelper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string CancelButton
        {
            get
            {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }

        internal static string CancelButton_en
        {
            get
            {
                return ResourceManager.GetString("CancelButton_en", resourceCulture);
            }
        }

        internal static string Delete_Pwd
        {
            get
            {
                return ResourceManager.GetString("Delete_Pwd", resourceCulture);
            }
        }

        internal static string Delete_Pwd_en
        {
            get
            {
                return ResourceManager.GetString("Delete_Pwd_en", resourceCulture);
            }
        }

        internal static string Incorrect_DeletePwd
        {
            get
            {
                return ResourceManager.GetString("Incorrect_DeletePwd", resourceCulture);
            }
        }

        internal static string Incorrect_DeletePwd_en
        {
            get
            {
                return ResourceManager.GetString("Incorrect_DeletePwd_en", resourceCulture);
            }
        }

        internal static string MainTitle
        {
            get
            {
                return ResourceManager.GetString("MainTitle", resourceCulture);
            }
        }

        internal static string Msg_Prcoess_en
        {
            get
            {
                return ResourceManager.GetString("Msg_Prcoess_en", resourceCulture);
            }
        }

        internal static string Msg_Process
        {
            get
            {
                return ResourceManager.GetString("Msg_Process", resourceCulture);
            }
        }

        internal static string Notice_InputPwd
        {
            get
            {
                return ResourceManager.GetString("Notice_InputPwd", resourceCulture);
            }
        }

        internal static string Notice_InputPwd_en
        {
            get
            {
                return ResourceManager.GetString("Notice_InputPwd_en", resourceCulture);
            }
        }

        internal static string OkButton
        {
            get
            {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }

        internal static string OkButton_en
        {
            get
            {
                return ResourceManager.GetString("OkButton_en", resourceCulture);
            }
        }
    }
}
