/*
 * Loads a CSV config. Its first line holds metadata such as version:N, its second the column
 * names, and each later non-empty line a row. Load parses a bundled text asset and notifies the
 * manager at once. It can then download a currency-specific copy, falling back to a generic one;
 * if that copy parses, it replaces the data and notifies again. CSVData holds the table and offers
 * typed getters that log and return false on bad indices or values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using WelteTix;

public class ConfigFile : MonoBehaviour
{
    public ConfigFileType ConfigType
    {
        get { return configType; }
    }

    public IEnumerator Load(TextAsset load, bool download, ConfigFileType config)
    {
        configType = config;
        csvData = ParseTextFile(load.text);
        ConfigFileManager.Instance.NotifyLoad(this);

        CSVData wwwCSVData = null;
		// The invariant culture parses "1.0" the same on any device locale. The folder becomes 100
		// × 1.0 = 100, giving "100/".
		float version = float.Parse(CurrentBundleVersion.version, CultureInfo.InvariantCulture);
		string currentBundleVersion = (Mathf.RoundToInt(100*version)).ToString() +"/";
        if (download)
        {
			// The URL shape is download base + /ConfigFiles/100/Android/ + asset name. The local
			// variant adds -<currency code> before .csv.
			string urlConfigBase = SystemModule.Instance.GameDownloadURL + "/ConfigFiles/" + currentBundleVersion + currentPlatform + load.name;
            string urlConfig = urlConfigBase + ".csv";
            string urlConfigLocal = urlConfigBase + "-" + SystemUtility.GetCurrencyCode() + ".csv";
			
			// The currency-specific file is tried first, and any error falls back to the generic
			// file.
			WWW www = new WWW(urlConfigLocal);
            DebugLog.Info("Download config from: " + urlConfigLocal, DebugType.System);
            yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				www = new WWW(urlConfig);
                DebugLog.Info("Download config from: " + urlConfig, DebugType.System);
                yield return www;
			}
			
            // www now refers to whichever request ran last, so after a fallback this checks the
            // generic download.
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Downloaded from WWW: " + urlConfigBase);
                wwwCSVData = ParseTextFile(www.text);
            }
            else
            {
                DebugLog.Warning("Failed to download config file: " + urlConfig, DebugType.System);
            }
        }

        // wwwCSVData is null when download was off, both requests failed, or the downloaded text
        // failed header parsing. In those cases the bundled data stays.
        if (wwwCSVData != null)
        {
            csvData = wwwCSVData;
            ConfigFileManager.Instance.NotifyLoad(this);
        }
    }
    public CSVData CsvData
    {
        get { return csvData; }
    }


    public static CSVData ParseTextFile(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            Debug.LogError("CSV file not found");
        }

        // Splitting on both "\r\n" and "\n" lets files with either line ending parse alike.
        string[] lines = text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        CSVData csvData = new CSVData();

        // lines[0] is metadata and lines[1] the column names; data rows start at lines[2].
        if (!ParseHeader(lines[0], csvData))
        {
            return null;
        }

        int numColumns = ParseHeaders(lines[1], csvData);
        if (numColumns <= 0)
        {
            return null;
        }

        int startRow = 2;
        for (int i = startRow; i < lines.Length; i++)
        {
            // Blank lines are skipped, including the empty entry a trailing newline leaves.
            // Malformed rows are dropped by ParseRow without failing the whole file.
            if (!string.IsNullOrEmpty(lines[i]))
            {
                ParseRow(lines[i], csvData);
            }
        }

        return csvData;
    }

    /// <summary>
    /// Splits on every comma with no quoting, so a cell cannot contain a comma. A row whose count
    /// differs from the header, e.g. 3 values under 4 columns, is logged and skipped.
    /// </summary>
    static bool ParseRow(string text, CSVData csvData)
    {
        string[] data = text.Split(',');

        if (data.Length != csvData.numColumns)
        {
            Debug.LogError("Skipping: Invalid num of elements in row, found [" + data.Length + "] expected [" + csvData.numColumns + "] data: " + text);
            return false;
        }

        csvData.rows.Add(data);
        csvData.numRows++;

        return true;
    }

    /// <summary>
    /// Records each column name with its index. A repeated name keeps the later index in
    /// fieldColumnIndex, while fields lists both.
    /// </summary>
    static int ParseHeaders(string text, CSVData csvData)
    {
        string[] fields = text.Split(',');

        int index = 0;
        foreach (string field in fields)
        {
            csvData.fields.Add(field);
            csvData.fieldColumnIndex[field] = index++;
        }

        csvData.numColumns = fields.Length;
        return csvData.numColumns;
    }
    /// <summary>
    /// Metadata pairs look like version:3, separated by ; or ,. Malformed pairs and other keys are
    /// ignored, and the file is rejected unless version ends up nonzero.
    /// </summary>
    static bool ParseHeader(string header, CSVData csvData)
    {
        char[] separators = { ';', ',' };
        string[] meta = header.Split(separators);

        foreach (string data in meta)
        {
            if (string.IsNullOrEmpty(data))
            {
                continue;
            }

            string[] keyValue = data.Split(':');
            if (keyValue.Length != 2)
            {
                Debug.LogError("Invalid data format");
                continue;
            }

            // version
            if (string.Compare(keyValue[0], "version", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                // int.TryParse writes 0 on failure, so a bad number also hits the missing-version
                // rejection below. If version appears twice, the last one wins.
                if (!int.TryParse(keyValue[1], out csvData.version))
                {
                    Debug.LogError("Failed to parse version number from header, invalid int value");
                }
            }
        }

        if (csvData.version == 0)
        {
            Debug.LogError("No version number");
            return false;
        }

        return true;
    }

    /// <summary>
    /// numColumns comes from the header line, every stored row has exactly that many cells, and
    /// numRows counts only accepted rows.
    /// </summary>
    public class CSVData
    {
        public int version;
        public List<string> fields = new List<string>();
        public List<string[]> rows = new List<string[]>();
        public int isoCurrency;
		public int numColumns;
        public int numRows;
        public Dictionary<string, int> fieldColumnIndex = new Dictionary<string, int>();


        // Basic getters
        public bool GetIntValue(int colIndex, int rowIndex, out int value)
        {
            value = -1;
            string strValue;
			if (GetStringValue(colIndex, rowIndex, out strValue))
			{
				if (int .TryParse(strValue, out value))
				{
					return true;
				}
				else 
				{
					Debug.LogError("Value was not an integer @ row: " + rowIndex +" col: " + colIndex + " strValue:" +strValue);
				}
			}
            return false;
        }
        
		/// <summary>
		/// Parses with the invariant culture, so "2.5" reads as 2.5 whatever the device locale. Any
		/// failure sets value to -1.
		/// </summary>
		public bool GetFloatValue(int colIndex, int rowIndex, out float value)
		{
			string strValue;
			if (GetStringValue(colIndex, rowIndex, out strValue))
			{
				if (float.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
				{
					return true;
				}
				else
				{
					Debug.LogError("Value was not a decimal @ row: " + rowIndex +" col: " + colIndex + " strValue:" +strValue);
					value = -1;
					return false;
				}
			}
			value = -1;
			return false;
		}
		
		/// <summary>
		/// Accepts any spelling BoolParser takes, e.g. "Y" or " no "; value is false on failure.
		/// </summary>
		public bool GetBoolValue(int colIndex, int rowIndex, out bool value)
		{
			value = false;
			string strValue;
			if (GetStringValue(colIndex, rowIndex, out strValue))
			{
				if (BoolParser.TryParse(strValue, out value))
				{
					return true;
				}
				else
				{
					Debug.LogError("Value was not a bool @ row: " + rowIndex +" col: " + colIndex + " strValue:" +strValue);
				}
			}
			return false;
		}

        /// <summary>
        /// Both indices are checked against numRows and numColumns first, so bad indices log and
        /// return false instead of throwing.
        /// </summary>
        public bool GetStringValue(int colIndex, int rowIndex, out string value)
        {
            value = null;
            if (rowIndex >= numRows || rowIndex < 0  || colIndex < 0 || colIndex >= numColumns)
            {
                Debug.LogError(string.Format("row/col out of range, row {0} max {1}, col {2} max {3}", rowIndex, numRows, colIndex, numColumns));
                return false;
            }


            string[] row = rows[rowIndex];
            value = row[colIndex];
            return true;
        }

        /// <summary>
        /// Looks the column up by its exact, case-sensitive header text. A name not in the header
        /// logs and returns false.
        /// </summary>
        public bool GetStringValue(string name, int rowIndex, out string value)
        {
            value = null;
            if (rowIndex >= numRows || rowIndex < 0)
            {
                Debug.LogError("row out of range");
                return false;
            }

            int colIndex = -1;
            if (fieldColumnIndex.TryGetValue(name, out colIndex))
            {
                string[] row = rows[rowIndex];
                value = row[colIndex];
            }
            else
            {
                Debug.LogError("field not found: " + name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Separators for list cells. Commas can't appear because rows are already split on them,
        /// so lists are written like "1;2;3" or "1 2 3".
        /// </summary>
        static string[] delimeters = new string[] { ".", "!", "?", ";", ":", " " };
        /// <summary>
        /// resOut is default(E) whenever the cell can't be read or matched.
        /// </summary>
        public bool GetEnumValue<E>(int colIndex, int rowIndex, out E resOut) where E : struct
        {
            string strValue;

			if (GetStringValue(colIndex, rowIndex, out strValue) && 
				stringToEnum(strValue, out resOut))
            {
                return true;
            }

            resOut = default(E);
            return false;
        }

        /// <summary>
        /// Strips spaces, tries an exact name, then a case-insensitive match over all names. For
        /// example, "music box" becomes "musicbox", fails IsDefined, then matches MusicBox in the
        /// loop.
        /// </summary>
        private bool stringToEnum<E>(string enumStr, out E resOut)
        {
            string noSpaceString = enumStr.Replace(" ", string.Empty);
            if (System.Enum.IsDefined(typeof(E), noSpaceString))
            {

                resOut = (E)System.Enum.Parse(typeof(E), noSpaceString, true);
                return true;
            }

            string noSpaceString2 = enumStr.Replace(" ", string.Empty);
            if (System.Enum.IsDefined(typeof(E), noSpaceString2))
            {
                resOut = (E)System.Enum.Parse(typeof(E), noSpaceString2, true);
                return true;
            }

            // parse enum disregarding case
            string[] enumNames = System.Enum.GetNames(typeof(E));
            foreach (string name in enumNames)
            {
                if (name.Equals(noSpaceString, System.StringComparison.OrdinalIgnoreCase) ||
                    name.Equals(noSpaceString2, System.StringComparison.OrdinalIgnoreCase))
                {
                    resOut = (E)System.Enum.Parse(typeof(E), name);
                    return true;
                }
            }

            resOut = default(E);
            return false;
        }

        /// <summary>
        /// Appends each delimited piece that names a member and silently drops the rest. Returns
        /// true if resOut holds anything, including items already there before the call.
        /// </summary>
        public bool GetEnumListValue<E>(int colIndex, int rowIndex, ref List<E> resOut)
        {
            string strValue;

            if (GetStringValue(colIndex, rowIndex, out strValue))
            {
                var stringValues = strValue.Split(delimeters, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string stringValue in stringValues)
                {
                    E enumValue;
                    if (stringToEnum(stringValue, out enumValue))
                    {
                        resOut.Add(enumValue);
                    }
                }

                if (resOut.Count > 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Stops at the first non-integer piece and returns false, keeping values already appended.
        /// For example, "1;x;3" leaves 1 in resOut.
        /// </summary>
        public bool GetIntListValue(int colIndex, int rowIndex, ref List<int> resOut)
        {
            string data;
            if (GetStringValue(colIndex, rowIndex, out data))
            {
                var splitData = data.Split(delimeters, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string splitElem in splitData)
                {
                    int newValue;
                    if (int.TryParse(splitElem, out newValue))
                    {
                        resOut.Add(newValue);
                    }
                    else
                    {
                        Debug.LogError("Failed to parse string as integer value");
                        return false;
                    }
                }

                if (resOut.Count > 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }
	}
	
	private CSVData csvData;
    private ConfigFileType configType;

    /// <summary>
    /// Platform folder for download URLs. It ends with a slash because the asset name follows
    /// directly.
    /// </summary>
    string currentPlatform = "Android/";
}
