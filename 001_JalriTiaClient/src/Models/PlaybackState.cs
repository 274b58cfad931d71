/*
 * Enum of four playback states: stopped, playing, paused and buffering.
 */
namespace JalriTia.Client.Models;

public enum PlaybackState
{
    Stopped,
    Playing,
    Paused,
    Buffering,
}
