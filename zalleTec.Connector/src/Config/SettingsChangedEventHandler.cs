/*
 * Parameterless callback type for settings-change notifications; it carries no data.
 */
namespace zalleTec.Connector.Config
{
    public delegate void SettingsChangedEventHandler();
}
