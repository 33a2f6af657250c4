// Stand-in for the VR SDK's GazeInputModule (the SDK and headset are not here): the gaze-driven input module
// exists so the game can find it and switch it off; it has no gaze to process.
using UnityEngine.EventSystems;

public class GazeInputModule : BaseInputModule
{
}
