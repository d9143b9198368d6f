/*
 * Shows the profile screen, binds it to the injected view model and forwards some notification
 * switch toggles to that view model.
 */
using FensaLio.ViewModel;
using FensaLio.Services;

namespace FensaLio.Pages;

public partial class ProfilePage : ContentPage
{
    public ProfilePage(ProfileViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // A toggle whose new value equals UpdateNotificationOff is ignored; any other is passed on
        // with its original sender and arguments.
        if (UserPreferences.UpdateNotificationOff != e.Value)
            ((ProfileViewModel)BindingContext).OnToggleUpdateNotification(sender, e);
    }
}
