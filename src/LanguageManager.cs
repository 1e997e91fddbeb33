/*
 * Sets the UI language from the device on Awake. If the device language is not in
 * supportedLanguages, it falls back to English and region US. It then points the two reference
 * fonts at the Cyrillic or default replacements to match.
 */
using System.Collections.Generic;
using UnityEngine;
using WelteTix;

public class LanguageManager : Singleton<LanguageManager>
{
    public UIFont body1Ref;
    public UIFont header1Ref;
    public UIFont body1ReplacementCyrillic;
    public UIFont header1ReplacementCyrillic;
    public UIFont body1ReplacementDefault;
    public UIFont header1ReplacementDefault;

    public SystemLanguage debugLanguage = SystemLanguage.English;
    public string debugRegion = "US";
    public List<SystemLanguage> supportedLanguages = new List<SystemLanguage>();

    private SystemLanguage systemLanguage;
    private string systemRegion;

    public static LanguageManager Instance
    {
        get { return mInstance as LanguageManager; }
        set { mInstance = value; }
    }

    public SystemLanguage SystemLanguage
    {
        get { return systemLanguage; }
    }

    public string SystemRegion
    {
        get { return systemRegion; }
    }

    void Awake()
    {
        // The order matters, because SetupFonts reads the systemLanguage that SetLanguage sets.
        SetLanguage();
        SetupFonts();
    }

    private void SetLanguage()
    {
        systemLanguage = Application.systemLanguage;
        systemRegion = PreciseLocale.GetRegion();

        // An empty supportedLanguages list sends every device to the English/US fallback, and the
        // device's own region is discarded as well.
        if (!supportedLanguages.Contains(systemLanguage))
        {
            DebugLog.Warning("Not a supported language", DebugType.System);
            systemLanguage = SystemLanguage.English;
            systemRegion = "US";
        }

        DebugLog.Info("Setting language to " + systemLanguage.ToString() + ", region " + systemRegion, DebugType.System);
        Localization.language = systemLanguage.ToString();
    }

    private void SetupFonts()
    {
        // Only Russian gets the Cyrillic fonts; every other language, including the fallback, uses
        // the defaults.
        if (systemLanguage == SystemLanguage.Russian)
        {
            body1Ref.replacement = body1ReplacementCyrillic;
            header1Ref.replacement = header1ReplacementCyrillic;
        }
        else
        {
            body1Ref.replacement = body1ReplacementDefault;
            header1Ref.replacement = header1ReplacementDefault;
        }
    }
}
