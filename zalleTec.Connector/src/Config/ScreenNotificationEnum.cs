/*
 * Lists the ways a screen notification can be shown, including none.
 */
namespace zalleTec.Connector.Config
{
    public enum ScreenNotificationEnum
    {
        None = 0,
        Window = 1,
        QuickDialog = 2,
        NotificationArea = 3
    }
}
