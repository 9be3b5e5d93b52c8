/*
 * Chooses the DataTemplate for a view-state enum value by looking up a resource key from the
 * container, so a content host can switch views by binding to a state. Each of the three selectors
 * handles its own enum type. States with no branch fall through to the base selector, which
 * returns null. FindResource searches upward from the container to the application resources and
 * throws if the key is missing.
 */
using BoxMegaGUI.Enum;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.Converters
{
    /// <summary>
    /// Chooses among three popup templates by FolderManagerPopupViewStates; None selects no
    /// template.
    /// </summary>
    public class FolderManagerPopupViewStateConverter : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // The container must be a FrameworkElement; otherwise element is null and the
                // resource lookup below cannot run.
                FrameworkElement element = container as FrameworkElement;

                // The cast unboxes item, so it must be a boxed FolderManagerPopupViewStates or its
                // underlying integer type; any other type throws InvalidCastException.
                if ((FolderManagerPopupViewStates)item == FolderManagerPopupViewStates.Explorer_Operation)
                {
                    // Using "as DataTemplate" yields null if the resource exists but is not a
                    // DataTemplate.
                    return element.FindResource("folderManagerPopupView") as DataTemplate;
                }
                else if ((FolderManagerPopupViewStates)item == FolderManagerPopupViewStates.Explorer_Status)
                {
                    return element.FindResource("folderManagerProcessingStatusView") as DataTemplate;
                }
                else if ((FolderManagerPopupViewStates)item == FolderManagerPopupViewStates.Explorer_Notice)
                {
                    return element.FindResource("folderManagerNoticeView") as DataTemplate;
                }
                else if ((FolderManagerPopupViewStates)item == FolderManagerPopupViewStates.None)
                {
                    // None returns null directly, which is the same result the base call would
                    // give.
                    return null;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// Selects a template for the two MenuViewStates values handled here; any other value gets the
    /// base result, null.
    /// </summary>
    public class MenuViewStateConverter : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                FrameworkElement element = container as FrameworkElement;

                if ((MenuViewStates)item == MenuViewStates.AllowAppManager)
                {
                    return element.FindResource("allowAppManagerView") as DataTemplate;
                }
                else if ((MenuViewStates)item == MenuViewStates.FolderManager)
                {
                    return element.FindResource("folderManagerView") as DataTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// Maps each MainViewStates value to a resource key. The keys use mixed casing and must match
    /// the resource names exactly.
    /// </summary>
    public class ViewStateConverter : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                FrameworkElement element = container as FrameworkElement;

                // Branches are tested in order and each one unboxes item again; the first equal
                // state decides the template.
                if ((MainViewStates)item == MainViewStates.Start)
                {
                    return element.FindResource("connectServerView") as DataTemplate;
                }

                else if ((MainViewStates)item == MainViewStates.Login)
                {
                    return element.FindResource("loginView") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.TwofactorauthOTP)
                {
                    // This key starts with an uppercase letter, unlike the others, and string
                    // resource keys are compared case-sensitively.
                    return element.FindResource("TwofactorauthOTP") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.Connect)
                {
                    return element.FindResource("connectView") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.Account)
                {
                    return element.FindResource("accountView") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.NewPassword)
                {
                    return element.FindResource("newPassword") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.NewPasswordOnly)
                {
                    return element.FindResource("newPasswordOnly") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.Twofactorauth)
                {
                    return element.FindResource("twofactorauth") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.TwofactorauthNew)
                {
                    return element.FindResource("twofactorauthNew") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.Complete)
                {
                    return element.FindResource("complete") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.MenuView)
                {
                    return element.FindResource("menuView") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.AllowedInfo)
                {
                    return element.FindResource("allowedInfo") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.AdminVerify)
                {
                    return element.FindResource("adminVerify") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.AdminVerifyPassword)
                {
                    return element.FindResource("adminVerifyPassword") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.AdminVerifyFolder)
                {
                    return element.FindResource("adminVerifyFolder") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.Loading)
                {
                    return element.FindResource("loading") as DataTemplate;
                }
                else if ((MainViewStates)item == MainViewStates.RevisionManager)
                {
                    return element.FindResource("revisionManager") as DataTemplate;
                }
            }

            // Any MainViewStates value not listed above, or a null item, reaches here and gets
            // null from the base selector.
            return base.SelectTemplate(item, container);
        }
    }
}
