using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ToolLicenseModule
{
    /// <summary>
    /// strongly typed access to the localized texts of the license form
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class ToolLicenseFormResource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal ToolLicenseFormResource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager manager = new ResourceManager("SDK.Submodules.toollicenseform.ToolLicenseFormResource", typeof(ToolLicenseFormResource).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string str_ToolLicenseForm_DisclaimerRTF
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_DisclaimerRTF", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_LicenseDataConfictCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_LicenseDataConfictCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_LicenseDataConfictMessage
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_LicenseDataConfictMessage", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_OfflineMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_OfflineMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_OfflineMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_OfflineMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ProjectCodeInfoMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ProjectCodeInfoMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ProjectCodeInfoMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ProjectCodeInfoMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestCompletedMailBody
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestCompletedMailBody", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestCompletedMailHeadline
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestCompletedMailHeadline", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestCompletedMailSubject
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestCompletedMailSubject", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestCompletedMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestCompletedMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestCompletedMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestCompletedMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestErrorMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestErrorMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_RequestErrorMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_RequestErrorMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_StartConformingDataMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_StartConformingDataMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_StartConformingDataMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_StartConformingDataMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ToolOutOfDateMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ToolOutOfDateMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ToolOutOfDateMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ToolOutOfDateMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataErrorCharLimit
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataErrorCharLimit", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoAcceptTerms
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoAcceptTerms", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoCity
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoCity", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoCompanyAddress
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoCompanyAddress", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoCompanyName
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoCompanyName", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoCountry
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoCountry", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoEmail
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoEmail", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoFirstName
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoFirstName", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoLastName
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoLastName", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoPhone
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoPhone", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoProjectCode
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoProjectCode", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoSdkLicenseId
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoSdkLicenseId", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_ValidateDataInfoZipCode
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_ValidateDataInfoZipCode", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailBody
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailBody", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailHeadline
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailHeadline", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailNotSendMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailNotSendMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailNotSendMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailNotSendMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailSendMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailSendMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailSendMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailSendMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailSendToOftenMessageCaption
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailSendToOftenMessageCaption", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailSendToOftenMessageText
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailSendToOftenMessageText", resourceCulture); }
        }

        internal static string str_ToolLicenseForm_VerificationMailSubject
        {
            get { return ResourceManager.GetString("str_ToolLicenseForm_VerificationMailSubject", resourceCulture); }
        }
    }
}
