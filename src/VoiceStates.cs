#region

using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
///   The state of recording/playing
/// </summary>
public enum VoiceStates
{
    /// <summary>
    /// Listed first, so an unassigned VoiceStates value defaults to idle.
    /// </summary>
    idle,
    recording,
    playing
}
