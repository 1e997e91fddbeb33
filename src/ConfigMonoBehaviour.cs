/*
 * Base for components that read one config type. On Awake it subscribes to load messages and
 * applies any file already loaded; later loads of that type are applied again through
 * HandleOnLoadConfig.
 */
using UnityEngine;
using WelteTix;

public abstract class ConfigMonoBehaviour : MonoBehaviour
{
    public abstract ConfigFileType GetConfigFileType();
    protected abstract void SetConfig(ConfigFile.CSVData data);

    protected virtual void Awake() 
    {
        // Registering before the null check means loads that finish later still reach SetConfig
        // even if the manager isn't ready now.
        MessageManager.RegisterListener(new Listener(MessageID.OnConfigFileLoaded, gameObject, "HandleOnLoadConfig"));
        
        if (ConfigFileManager.Instance == null)
        {
            DebugLog.Error("ConfigFileManager not ready yet", DebugType.General);
            return;
        }

        ConfigFile cf = ConfigFileManager.Instance.GetConfigFile(GetConfigFileType());
        if (cf != null)
        {
            SetConfig(cf.CsvData);
        }
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);
    }

    void HandleOnLoadConfig(Message message)
    {
        // NotifyLoad sends the ConfigFile's own object as the message source.
        var configFile = message.Source.GetComponent<ConfigFile>();
        if (configFile == null)
        {
            Debug.LogError("ConfigFile not found in message");
            return;
        }
        
        if (configFile.ConfigType != GetConfigFileType())
        {
            return;
        }

        SetConfig(configFile.CsvData);
    }
}
