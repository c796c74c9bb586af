/*
 * Serializable group of four audio clips for the Unity inspector to fill in.
 */
using System;
using TMPro;
using UnityEngine;

[System.Serializable]
public class MessagesSound
{
    public AudioClip _acExcellent;
    public AudioClip _acGreat;
    public AudioClip _acPerfect;
    public AudioClip _acMagicMoment;
}
