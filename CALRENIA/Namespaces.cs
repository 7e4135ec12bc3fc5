// Namespaces the app imports without using any of their types: C# refuses a using of an empty namespace.
namespace CALRENIA.Helpers { internal static class NamespaceHolder { } }
namespace CALRENIA.DTO { internal static class NamespaceHolder { } }
namespace CALRENIA.Util { internal static class NamespaceHolder { } }
namespace CALRENIA.CommonUtil { internal static class NamespaceHolder { } }
namespace CALRENIA.CommonService { internal static class NamespaceHolder { } }
namespace CALRENIA.Resources.Fonts { internal static class NamespaceHolder { } }
namespace CALRENIA.Views.Popup { internal static class NamespaceHolder { } }
namespace CALRENIA.Views.Camera { internal static class NamespaceHolder { } }
namespace CALRENIA.ViewModels.Popup { internal static class NamespaceHolder { } }
