/*
 * Plays audio clips that are named in animation event strings, routing each clip to a voice (VO),
 * an SFX or a one-shot channel of SoundManager. Start builds three dictionaries keyed by the hash
 * of each inspector clip name, swapping in "_US" variants from localizedUS when the language and
 * region settings call for it. A PlayAudio call splits its name string into tokens, filters them
 * by the current character type, hashes them and sorts the hits into the three categories in
 * LookUp's priority order. It then picks clips per category by selection mode, plays them and
 * stamps their lastUsed time, which LeastUsed mode later reads. Calls that come from animation
 * events can be dropped while the layer 0 Animator is mid-transition.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayAnimationAudio : MonoBehaviour
{

    /// <summary>
    /// Applied separately to each category: All queues every match, Random queues one uniformly
    /// chosen match, and LeastUsed queues the least recently played match if enough time has passed
    /// since it last played.
    /// </summary>
    public enum ESelectionMode
    {
        All,
        Random,
        LeastUsed

    }
    /// <summary>
    /// Value type stored in the lookup dictionaries, so any change to lastUsed must be written back
    /// into the dictionary to stick.
    /// </summary>
    struct LookupEntry
    {
        public AudioClip clip;
        public int lastUsed;
    }

    // -- Inspector
    public AudioClip[] clipsVO;
    public AudioClip[] clipsSFX;
    public AudioClip[] clipsOneShot;
    /// <summary>
    /// Searched by name for "&lt;clipName&gt;_US" variants when an English clip is registered and
    /// the region setting is not "GB".
    /// </summary>
    public List<AudioClip> localizedUS;

    /// <summary>
    /// Taken from the same GameObject in Awake; GetShouldPlayAudio and GetCurrentAnimationState
    /// dereference it, so an Animator component is required.
    /// </summary>
    private Animator animator;

    /// <summary>
    /// Keys are hashes of the inspector clip names, not of the localized names, so tokens in event
    /// strings always use the base names; lastUsed starts at 0 for every entry.
    /// </summary>
    private Dictionary<int, LookupEntry> audioLookupVO = new Dictionary<int, LookupEntry>();
    private Dictionary<int, LookupEntry> audioLookupSFX = new Dictionary<int, LookupEntry>();
    private Dictionary<int, LookupEntry> audioLookupOneShot = new Dictionary<int, LookupEntry>();

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// The tables stay empty until this runs, so a PlayAudio call before Start finds no clips and
    /// logs that none exist.
    /// </summary>
    void Start()
    {
        BuildLookupTable();
    }

    /// <summary>
    /// Registers one clip in the given table, replacing it with a localized variant when one
    /// applies.
    /// </summary>
    void AddAudioClip(AudioClip audioClip, Dictionary<int, LookupEntry> table)
    {
        // Hashed before any localized swap, so "Hit" stays under the key for "Hit" even when the
        // stored clip is "Hit_US".
        int hash = audioClip.name.GetHashCode();

        // The swap is attempted for every case except English with region GB (compared
        // case-insensitively); for example, English with region US looks for a "_US" clip.
        if (LanguageManager.Instance.SystemLanguage != SystemLanguage.English ||
            string.Compare(LanguageManager.Instance.SystemRegion, "GB", true) != 0)
        {
            string localizedName;

            AudioClip localizedAudioClip = null;

            // Only English has a variant list, so for any other language localizedAudioClip stays
            // null and the clip is kept with a log message.
            switch (LanguageManager.Instance.SystemLanguage)
            {
                case SystemLanguage.English:
                    localizedName = audioClip.name + "_US";

                    localizedAudioClip =
                        localizedUS.Find(item => string.Compare(item.name, localizedName, true) == 0);

                    break;
            }

            if (localizedAudioClip)
            {
                audioClip = localizedAudioClip;
            }
            else
            {
                Debug.Log( "No localized audio found for: " + audioClip.name);
            }
        }

        // When a name, or a colliding hash, is already present, the first clip registered keeps
        // the slot and later ones are ignored.
        if (!table.ContainsKey(hash))
        {
            var item = new LookupEntry
            {
                clip = audioClip,
                lastUsed = 0
            };

            table.Add(hash, item);
        }
    }

    /// <summary>
    /// Rebuilds all three tables from the inspector arrays; a null array leaves its table empty,
    /// and null elements are skipped with a warning.
    /// </summary>
    void BuildLookupTable()
    {
        // Create a lookup table of all clips for quicker lookup when running the game
        audioLookupVO.Clear();
        if (clipsVO != null)
        {
            foreach (AudioClip audioClip in clipsVO)
            {
                if (audioClip == null)
                {
                    Debug.LogWarning("VO Audio Clip  is null");
                    continue;
                }

                AddAudioClip(audioClip, audioLookupVO);
            }
        }

        audioLookupSFX.Clear();
        if (clipsSFX != null)
        {
            foreach (AudioClip audioClip in clipsSFX)
            {
                if (audioClip == null)
                {
                    Debug.LogWarning("SFX Audio Clip  is null");
                    continue;
                }

                AddAudioClip(audioClip,audioLookupSFX);
            }
        }

        audioLookupOneShot.Clear();
        if (clipsOneShot != null)
        {
            foreach (AudioClip audioClip in clipsOneShot)
            {
                if (audioClip == null)
                {
                    Debug.LogWarning("Oneshot Audio Clip  is null");
                    continue;
                }

                AddAudioClip(audioClip, audioLookupOneShot);
            }
        }
    }

    /// <summary>
    /// Splits a list such as "A=Greet,Step" on any of the separators and keeps plain tokens as they
    /// are. A token of the form "type=name" is kept as its name only if "type" equals the current
    /// character type, ignoring case. For the character type A this gives ["Greet","Step"], and for
    /// any other type ["Step"]. The input must not be null.
    /// </summary>
    private string[] GetClipNames(string audioClipNames)
    {
        List<string> clipNames = new List<string>();

        // Whitespace is not trimmed, so "A, B" yields " B", which won't match "B". Clip names
        // containing a separator such as "." are split apart.
        string[] inputClipNames = audioClipNames.Split(separators, StringSplitOptions.RemoveEmptyEntries);

        foreach (string name in inputClipNames)
        {
            if (name.Contains("="))
            {
                // For "x=y=z" only "y" is used as the name.
                string[] splitName = name.Split('=');
                if (string.Compare(splitName[0], GameModule.CurrentCharacterType.ToString(),true) == 0)
                {
                    clipNames.Add(splitName[1]);
                }
            }
            else
            {
                clipNames.Add(name);
            }
        }

        return clipNames.ToArray();
    }

    /// <summary>
    /// Produces the same tokens as GetClipNames in the same order, converted to the string hashes
    /// that key the lookup tables.
    /// </summary>
    private List<int> GetClipNamesHash(string audioClipNames) 
    {
        List<int> clipNames = new List<int>();
        string[] clipNamesString = GetClipNames(audioClipNames);

        // Convert strings to hash
        foreach (string name in clipNamesString)
            clipNames.Add(name.GetHashCode());

        return clipNames;
    }

    /// <summary>
    /// These single-string overloads can be targeted by Unity animation events; each one counts as
    /// event-triggered and so goes through the transition filter.
    /// </summary>
    public void PlayAudio(string audioClipNames)
    {
        PlayAudio(audioClipNames, true);
    }

    public void PlayAudioRandom(string audioClipNames)
    {
        PlayAudio(audioClipNames, true, PlayAnimationAudio.ESelectionMode.Random);
    }

    public void PlayAudioLeastUsed(string audioClipNames)
    {
        PlayAudio(audioClipNames, true, PlayAnimationAudio.ESelectionMode.LeastUsed);
    }

    /// <summary>
    /// Joins the clip names into a comma string so that arrays go through the same parsing, lookup
    /// and selection as event strings; a null or empty array does nothing.
    /// </summary>
    public void PlayAudio(AudioClip[] audioClips, bool triggeredFromAnimEvent = true, ESelectionMode selectionMode = ESelectionMode.All, int leastUsedMinTimeBeforeRepeat = 0)
    {
        if (audioClips != null && audioClips.Length > 0)
        {
            string audioClipNames = ConvertClipArrayToString(audioClips);

            PlayAudio(audioClipNames, triggeredFromAnimEvent, selectionMode, leastUsedMinTimeBeforeRepeat);
        }
    }

    /// <summary>
    /// Runs the same classification as PlayAudio without playing anything. It answers only for the
    /// first non-empty category, checked in the order SFX, VO, one-shot. All and Random return true
    /// whenever that category has a match, while LeastUsed returns true only if GetOldestClip finds
    /// a clip past its minimum wait.
    /// </summary>
    public bool CanPlayAudio(string audioClipNames, ESelectionMode selectionMode = ESelectionMode.All, int leastUsedMinTimeBeforeRepeat = 0)
    {
        if (string.IsNullOrEmpty(audioClipNames))
            return false;
        
        List<int> clipNames = GetClipNamesHash(audioClipNames);

        List<int> vo = new List<int>();
        List<int> sfx = new List<int>();
        List<int> oneShot = new List<int>();

        AudioClip clip = null;

        foreach (int clipHash in clipNames)
        {
            switch (LookUp(clipHash, out clip))
            {
                case AudioType.SFX:
                    sfx.Add(clipHash);
                    break;
                case AudioType.VO:
                    vo.Add(clipHash);
                    break;
                case AudioType.OneShot:
                    oneShot.Add(clipHash);
                    break;
                case AudioType.NotSet:
                    // One of the AudioClips from the list doesn't exists in the VO and SFX lists of this character
                    WelteTix.DebugLog.Info("The AudioClip: " + audioClipNames + "Does not exist in the VO or SFX list of this character", WelteTix.DebugType.General);
                    break;
            }
        }

        // Always play SFX
        if (sfx.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    return true;

                case ESelectionMode.Random:
                    return true;
                    
                case ESelectionMode.LeastUsed:
                    return GetOldestClip(sfx, audioLookupSFX, leastUsedMinTimeBeforeRepeat) != 0;
            }
        }

        // Reached only when no SFX matched, because the SFX block above returns for every mode.
        if (vo.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    return true;

                case ESelectionMode.Random:
                    return true;
                    
                case ESelectionMode.LeastUsed:
                    return GetOldestClip(vo, audioLookupVO, leastUsedMinTimeBeforeRepeat) != 0;

            }
        }

        if (oneShot.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    return true;

                case ESelectionMode.Random:
                    return true;

                case ESelectionMode.LeastUsed:
                    return GetOldestClip(oneShot, audioLookupOneShot, leastUsedMinTimeBeforeRepeat) != 0;
            }
        }

        return false;
    }

    /// <summary>
    /// The main path is to filter event calls that arrive during a transition, classify the tokens,
    /// select clips per category by mode and hand the selection to PlayAudioHash. The name string
    /// must not be null.
    /// </summary>
    public void PlayAudio(string audioClipNames, bool triggeredFromAnimEvent = true, ESelectionMode selectionMode = ESelectionMode.All, int leastUsedMinTimeBeforeRepeat = 0)
    {
        if (triggeredFromAnimEvent && !GetShouldPlayAudio(audioClipNames))
        {
            WelteTix.DebugLog.Warning("Animation already set audio, skipping", WelteTix.DebugType.Audio);
            return;
        }

        List<int> selected = new List<int>();

        List<int> clipNames = GetClipNamesHash(audioClipNames);

        List<int> vo = new List<int>();
        List<int> sfx = new List<int>();
        List<int> oneShot = new List<int>();
        
        AudioClip clip = null;

        foreach (int clipHash in clipNames)
        {
            // LookUp checks VO first, then SFX, then one-shot, so a name present in more than one
            // table is treated only as the first match.
            switch (LookUp(clipHash, out clip))
            {
                case AudioType.SFX:
                    sfx.Add(clipHash);
                    break;
                case AudioType.VO:
                    vo.Add(clipHash);
                    break;
                case AudioType.OneShot:
                    oneShot.Add(clipHash);
                    break;
                case AudioType.NotSet:
                    // One of the AudioClips from the list doesn't exists in the VO and SFX lists of this character
                    WelteTix.DebugLog.Info("The AudioClip: " + audioClipNames + "Does not exist in the VO or SFX list of this character", WelteTix.DebugType.General);
                    break;
            }
        }

        // Always play SFX
        if (sfx.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    selected.AddRange(sfx);
                    break;

                case ESelectionMode.Random:
                    // Random.Range with int arguments excludes the upper bound, so the index
                    // covers 0 to Count-1.
                    selected.Add(sfx[UnityEngine.Random.Range(0, sfx.Count)]);
                    break;
                    
                case ESelectionMode.LeastUsed:
                    // GetOldestClip returns 0 when no clip has waited long enough; the 0 still
                    // goes into the selection and plays only if some table holds that key,
                    // otherwise LookUp reports NotSet.
                    selected.Add(GetOldestClip(sfx, audioLookupSFX, leastUsedMinTimeBeforeRepeat));
                    break;
            }
        }

        if (vo.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    selected.AddRange(vo);
                    break;

                case ESelectionMode.Random:
                    selected.Add(vo[UnityEngine.Random.Range(0, vo.Count)]);
                    break;
                    
                case ESelectionMode.LeastUsed:
                    selected.Add(GetOldestClip(vo, audioLookupVO, leastUsedMinTimeBeforeRepeat));
                    break;
            }
        }

        if (oneShot.Count > 0)
        {
            switch (selectionMode)
            {
                case ESelectionMode.All:
                    selected.AddRange(oneShot);
                    break;

                case ESelectionMode.Random:
                    selected.Add(oneShot[UnityEngine.Random.Range(0, oneShot.Count)]);
                    break;
                    
                case ESelectionMode.LeastUsed:
                    selected.Add(GetOldestClip(oneShot, audioLookupOneShot, leastUsedMinTimeBeforeRepeat));
                    break;
            }
        }

        // Called even when the selection is empty, in which case PlayAudioHash returns before
        // stopping any channel.
        PlayAudioHash(selected);

        if (vo.Count == 0 && sfx.Count == 0 && oneShot.Count == 0)
        {
            // None of the AudioClips from the list exists in the VO and SFX lists of this character
            WelteTix.DebugLog.Info("None of the AudioClips set for this Event exists in the VO and SFX lists", WelteTix.DebugType.Audio);
        }
    }

    /// <summary>
    /// Returns the hash with the smallest lastUsed, taking the first one in list order on ties, or
    /// 0 if it has not waited more than minTime since it last played. For example, with lastUsed
    /// 100 and minTime 5 it is returned at epoch time 106 but not at 105. Clips that were never
    /// played have lastUsed 0. The list must be non-empty and every item must be a key of lookup.
    /// </summary>
    int GetOldestClip(List<int> list, Dictionary<int, LookupEntry> lookup, int minTime)
    {
        int result = list[0];
        int lastUsed = Int32.MaxValue;

        foreach (int item in list)
        {
            if (lookup[item].lastUsed < lastUsed)
            {
                lastUsed = lookup[item].lastUsed;
                result = item;
            }
        }

        // Check if enough time has past
        return (GameTimeManager.GetEpochTime() > lastUsed + minTime) ? result : 0;
    }

    /// <summary>
    /// Wraps a single hash in a list for the list overload.
    /// </summary>
    void PlayAudioHash(int clipHash)
    {
        List<int> hashes = new List<int>();
        hashes.Add(clipHash);

        PlayAudioHash(hashes);
    }

    /// <summary>
    /// Plays each hash, stamps the played entries with the current epoch time, and then stops the
    /// VO or SFX channel that received nothing. This way a new event cuts off audio that is still
    /// playing on the other channel.
    /// </summary>
    void PlayAudioHash(List<int> clipHashes)
    {
        if(clipHashes == null || clipHashes.Count <= 0)
        {
            return;
        }

        string log = string.Empty;

        // The log string is built only when Audio debug output is on, which avoids the string work
        // otherwise.
        bool debug = WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Audio);
           
        if (debug)
        {
            log += string.Format("[PlayAudio][CurentAnimation: {0}, Time {1:0.000}]", GetCurrentAnimationState(), Time.time);
        }

        bool vo = false;
        bool sfx = false;
        bool oneShot = false;

        // If clips are available in both SFX and VOX then play them.  Otherwise we need to stop the
        // channel that doesn't have a clip (since we're interrupting explant clips)

        foreach (int hash in clipHashes)
        {
            LookupEntry entry;

            switch (PlaySingle(hash, ref log, debug))
            {
                case AudioType.VO:
                    vo = true;

                    // Read, modify and store back, because the indexer returns a copy of the
                    // struct; without the store the LeastUsed timing would never change.
                    entry = audioLookupVO[hash];
                    entry.lastUsed = GameTimeManager.GetEpochTime();
                    audioLookupVO[hash] = entry;

                    break;
                case AudioType.SFX:
                    sfx = true;

                    entry = audioLookupSFX[hash];
                    entry.lastUsed = GameTimeManager.GetEpochTime();
                    audioLookupSFX[hash] = entry;

                    break;
                case AudioType.OneShot:
                    oneShot = true;

                    entry = audioLookupOneShot[hash];
                    entry.lastUsed = GameTimeManager.GetEpochTime();
                    audioLookupOneShot[hash] = entry;

                    break;
            }
        }

        // Channels are left alone only when the batch played one-shots and nothing else. A batch
        // that played only SFX stops VO, and a batch in which nothing was found stops both
        // channels.
        if (!oneShot || vo || sfx)
        {
            if (!vo)
            {
                if (debug) { log += "[No VO, Stopping VO channel]"; }
                SoundManager.Instance.StopVO(true);
            }

            if (!sfx)
            {
                if (debug) { log += "[No SFX, Stopping SFX channel]"; }
                SoundManager.Instance.StopSFX(true);
            }
        }

        if (debug)
        {
            WelteTix.DebugLog.Info(log, WelteTix.DebugType.Audio);
        }
    }

    /// <summary>
    /// Accepts the event when layer 0 is not in a transition or the next state has no clips. During
    /// a blend it accepts only if a clip of the incoming state has an event whose string parameter
    /// equals the whole name string. Events fired by the outgoing animation are therefore dropped
    /// unless the incoming one carries the same event.
    /// </summary>
    bool GetShouldPlayAudio(string audioClipNames)
    {
        if (!animator.IsInTransition(0))
        {
            WelteTix.DebugLog.Info("GetShouldPlayAudio accepted event (no transition): " + audioClipNames, WelteTix.DebugType.Audio);
            return true;
        }

        AnimatorClipInfo[] nextAnimatorClipInfo = animator.GetNextAnimatorClipInfo(0);

        if (nextAnimatorClipInfo.Length == 0)
        {
            return true;
        }

        foreach (AnimatorClipInfo info in nextAnimatorClipInfo)
        {
            if (DoesClipContainEventWithString(info, audioClipNames))
            {
                WelteTix.DebugLog.Info("GetShouldPlayAudio accepted event: " + audioClipNames, WelteTix.DebugType.Audio);
                return true;
            }
        }

        WelteTix.DebugLog.Info("GetShouldPlayAudio rejected event: " + audioClipNames, WelteTix.DebugType.Audio);

        return false;
    }

    /// <summary>
    /// Compares the full event string with case and culture sensitivity, so "a,b" does not match
    /// "b,a" or "A,b".
    /// </summary>
    bool DoesClipContainEventWithString(AnimatorClipInfo clipInfo, string data)
    {
        foreach (AnimationEvent animEvent in clipInfo.clip.events)
        {
            if (string.Compare(data,animEvent.stringParameter) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds debug text listing the current and next layer 0 clips with their blend weights.
    /// </summary>
    string GetCurrentAnimationState()
    {
        string log = string.Empty;
        AnimatorClipInfo[] animatorClipInfo = animator.GetCurrentAnimatorClipInfo(0);

        foreach (AnimatorClipInfo info in animatorClipInfo)
        {
            log += "[CurrentAnim: " + info.clip.name + ":" + info.weight + "]";
        }

        AnimatorClipInfo[] nextAnimatorClipInfo = animator.GetNextAnimatorClipInfo(0);

        if (nextAnimatorClipInfo != null && nextAnimatorClipInfo.Length > 0)
        {
            foreach (AnimatorClipInfo info in nextAnimatorClipInfo)
            {
                log += "[NextAnim: " + info.clip.name + ":" + info.weight + "]";
            }
        }

        return log;
    }

    // Local Process Methods
    AudioClip FindMatching(AudioClip[] clips, string searchName)
    {
        // Exact, case-sensitive name match that skips null entries; the array itself must not be
        // null.
        foreach (AudioClip clip in clips)
            if (clip != null && clip.name == searchName)
                return clip;
        return null;
    }

    /// <summary>
    /// Works on the raw inspector arrays by exact name rather than on the lookup tables, after the
    /// same character filtering. It returns each token found in neither clipsVO nor clipsSFX, and
    /// clipsOneShot is not searched.
    /// </summary>
    public string[] Validate(string audioClipNames)
    {
        List<string> problems = new List<string>();

		// Split clip names test if each clip exists in voice or sfx list
        string[] clipNames = GetClipNames(audioClipNames);

        foreach (string name in clipNames)
        {
            // Check vo
            if (FindMatching(clipsVO, name) == null)
            {
                // Not in vo, so check sfx
                if (FindMatching(clipsSFX, name) == null)
                {
                    // Not found in either clip - add to the problem list
                    problems.Add(name);
                }
            }
        }

        // Return array containing all errors found
        return problems.ToArray();
    }

    /// <summary>
    /// For each token found in clipsVO, or failing that in clipsSFX, appends an entry when the clip
    /// is longer than maxLength. For example, a 2.5 s "Hit" with a maximum of 2 adds "Hit: 2.50s;".
    /// Names that are not found are skipped silently.
    /// </summary>
    public string ValidateMaxLength(string audioClipNames, float maxLength)
    {
        string report = string.Empty;

        string[] clipNames = GetClipNames(audioClipNames);

        foreach (string name in clipNames)
        {
            // Check vo
            AudioClip vo = FindMatching(clipsVO, name);
            
            AudioClip clip = vo;

            if (clip == null)
            {
                // Not in vo, so check sfx
                clip = FindMatching(clipsSFX, name);
            }

            if (clip != null && clip.length > maxLength)
            {
                report += string.Format("{0}: {1:0.00}s;", name, clip.length);
            }

        }

        return report;
    }

    /// <summary>
    /// Joins the non-null clip names with commas; for example [A, null, B] gives "A,B", and an
    /// array of nulls gives an empty string.
    /// </summary>
    public static string ConvertClipArrayToString(AudioClip[] clips)
    {
        string audioClipNames = string.Empty;
        bool first = true;

        foreach (AudioClip clip in clips)
        {
            if (clip != null)
            {
                audioClipNames = audioClipNames + (first ? string.Empty : ",") + clip.name;
                first = false;
            }
        }

        return audioClipNames;
    }

    /// <summary>
    /// NotSet is the default value 0 and is what LookUp returns for an unknown hash.
    /// </summary>
    public enum AudioType
    {
        NotSet,
        VO,
        SFX,
        OneShot
    }

    /// <summary>
    /// Plays the clip behind the hash on the channel that matches its category and returns that
    /// category so the caller can update timestamps and decide which channels to stop.
    /// </summary>
    private AudioType PlaySingle(int clipHash, ref string Log, bool debug)
    {
        AudioClip clip;

        AudioType type = LookUp(clipHash, out clip);

        switch (type)
        {
            case AudioType.VO:
                if (debug) { Log = Log + "[PlayVO: " + clip.name + "]"; }
                SoundManager.Instance.PlayVO(clip);
                break;
            case AudioType.SFX:
                if (debug) { Log = Log + "[PlaySFX: " +clip.name + "]"; }
                SoundManager.Instance.PlaySFX(clip);
                break;
            case AudioType.OneShot:
                if (debug) { Log = Log + "[PlayOneShot: " + clip.name + "]"; }
                SoundManager.Instance.PlaySFXOneShot(clip);
                break;
            case AudioType.NotSet:
                if(debug)
                {
                    WelteTix.DebugLog.Warning("Audio not found", WelteTix.DebugType.Audio);
                }

                break;
            default:
                if (debug)
                {
                    WelteTix.DebugLog.Warning("Unhandled audio type", WelteTix.DebugType.Audio);
                }
                break;
        }

        return type;
    }

    /// <summary>
    /// Shared by every name-list parse; any of these characters ends a token.
    /// </summary>
    static string[] separators = new string[] { ",", ".", "!", "?", ";", ":" };

    /// <summary>
    /// Searches VO, then SFX, then one-shot, and sets clip to null when no table has the hash.
    /// </summary>
    AudioType LookUp(int clipNameHash, out AudioClip clip )
    {
        LookupEntry entry;

        if (audioLookupVO.TryGetValue(clipNameHash, out entry))
        {
            clip = entry.clip;
            return AudioType.VO;
        }

        if (audioLookupSFX.TryGetValue(clipNameHash, out entry))
        {
            clip = entry.clip;
            return AudioType.SFX;
        }

        if (audioLookupOneShot.TryGetValue(clipNameHash, out entry))
        {
            clip = entry.clip;
            return AudioType.OneShot;
        }

        clip = null;
        return AudioType.NotSet;
    }
}
