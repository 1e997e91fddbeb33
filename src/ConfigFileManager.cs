/*
 * On Awake, creates a child object with a ConfigFile for each non-null setup and starts its load,
 * then keeps the latest loaded file per type. Each ConfigFile reports back through NotifyLoad,
 * which records it and broadcasts a loaded message carrying the type as an int. Listeners may hear
 * twice for one type when a download replaces the bundled data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ConfigSetup
{
    public string ConfigFileTypeStr
    {
        get { return configFileType.ToString(); }
    }

    public ConfigFileType configFileType;
    public TextAsset textAsset;
    public bool download;
}

class ConfigFileManager : Singleton<ConfigFileManager>
{
    public static ConfigFileManager Instance
    {
        get { return (ConfigFileManager)mInstance; }
        set { mInstance = value; }
    }

    public List<ConfigSetup> configSetups = new List<ConfigSetup>();

    // ASSUMPTION: assumes only one config file per ConfigFileType
    private Dictionary<ConfigFileType, ConfigFile> configFiles = new Dictionary<ConfigFileType, ConfigFile>();

    void Awake()
    {
        foreach (ConfigSetup setup in configSetups)
        {
            if (setup != null)
            {
                InitTextAsset(setup);
            }
        }
    }

    void InitTextAsset(ConfigSetup setup)
    {
        var child = NGUITools.AddChild(gameObject);
        child.name = setup.configFileType.ToString();
        ConfigFile configFile = child.AddComponent<ConfigFile>();
        // The coroutine runs on the manager, not the child, so disabling the child does not stop
        // the load.
        StartCoroutine(configFile.Load(setup.textAsset, setup.download, setup.configFileType));
    }

    public void NotifyLoad(ConfigFile configFile)
    {
        if (configFile != null)
        {
            // A later load of the same type replaces the earlier entry.
            if (configFiles.ContainsKey(configFile.ConfigType))
            {
                configFiles[configFile.ConfigType] = configFile;
            }
            else
            {
                configFiles.Add(configFile.ConfigType, configFile);
            }

            var msg = new Message(configFile.gameObject, MessageID.OnConfigFileLoaded, (int)configFile.ConfigType);
            MessageManager.SendToListeners(msg);
        }
    }

    /// <summary>
    /// Returns null until a file of that type has reported a load.
    /// </summary>
    public ConfigFile GetConfigFile(ConfigFileType config)
    {
        ConfigFile result = null;
        configFiles.TryGetValue(config, out result);
        return result;
    }
}
