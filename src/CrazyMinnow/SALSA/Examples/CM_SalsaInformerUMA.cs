/*
 * Serializable data for branching dialog: each NPC line has text, audio and player responses, and
 * each response names the next NPC dialog by index or ends the dialog.
 */
using System;
using UnityEngine;
using CrazyMinnow.SALSA;

namespace CrazyMinnow.SALSA.Examples
{
    [System.Serializable]
    public class CM_PlayerResponse
    {
        public GameObject player;
        public string playerText;
        public AudioClip playerAudio;
        public int npcDialogIndex;
        public bool endDialog;
    }

    [System.Serializable]
    public class CM_NPCDialog
    {
        public GameObject npc;
        public string npcText;
        public AudioClip npcAudio;
        public CM_PlayerResponse[] playerResponse;
        public bool endDialog;
    }
}
