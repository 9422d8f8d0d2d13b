// Stand-in for Unity's UnityEngine, with only what ExtinguisherMod calls; not Unity's code.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, this deltaTime has a setter.
    /// </summary>
    public static class Time
    {
        // The length of the frame, set by whoever plays the game's part.
        public static float deltaTime { get; set; }
    }
}
