/*
 * Runs the yin-yang ending. After the countdown it applies an inverting color LUT, sets the screen
 * state and rolls the camera's parent 180 degrees, and one second later it flips gravity. CleanUp
 * undoes the roll and cancels a flip still pending.
 */
using UnityEngine;
using System.Collections;

public class YinYangEnding : BaseEnding {

    [SerializeField] Texture3D invertLUT;

    #region Initialization
    public IEnumerator Start() {
        Game game = Game.instance;
        game.RestartScene();
        game.OnEndingFinished();
        yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
        ColorCorrection.SetLUT(invertLUT, 1.0f);
        game.screenWidget.SetScreenEndingState(Ending.YinYang);

        Vector3 euler = Camera.main.transform.parent.eulerAngles;
        euler.z = 180;
        Camera.main.transform.parent.eulerAngles = euler;

        Invoke("InvertGravity", 1.0f);
    }

    void InvertGravity() {
        Physics.gravity = -Physics.gravity;
        Game.instance.RigidbodyUseGravity();
    }

    #endregion Initialization

    #region IPickupable interface methods
    public override void CleanUp() {
        Vector3 euler = Camera.main.transform.parent.eulerAngles;
        euler.z = 0;
        Camera.main.transform.parent.eulerAngles = euler;
        CancelInvoke("InvertGravity");
        // Gravity is set to a fixed downward value rather than negated, so it ends up correct
        // whether or not the flip ran.
        Physics.gravity = new Vector3(0, -9.81f, 0);
        Destroy(gameObject);
    }
    #endregion
}
