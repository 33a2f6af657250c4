using UnityEngine;

public class Paperball : Holdable
{
	protected override void Awake()
	{
		_collider = GetComponent<SphereCollider>();
		base.Awake();
	}
	
	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return IsMySlot(useContext.target);
	}

	protected override void OnPickUp()
	{
		Game.instance.OnPaperBallPickedUp();
		base.OnPickUp();
	}

    public override void UseOnTarget(UseContext context)
    {
        PutDown(context);

		// Can't be re-thrown
		if (context.target is TrashCan) {
			// Without the collider it can't be picked up out of the bin again.
			_collider.enabled = false;
			mode = WidgetMode.Locked;
		}
    }
	
	public override bool OnRestartScene()
	{
		// If we're still on the floor we've no need to move or restart anything
		if (transform.localPosition == startLocalPos) {
			return base.OnRestartScene();
		}
		
		// Don't put down immediately -- feels strange when player just thrown it.
		Invoke("DelayedPutdown", 1.0f);
		// Re-enabled at once so a ball that was binned can be collected again.
		_collider.enabled = true;

		return true;
	}
	
	void DelayedPutdown()
	{
		mode = WidgetMode.Locked;
		base.OnRestartScene();
		Game.instance.OnWidgetRestartFinished(this);
	}
	
	private SphereCollider _collider;
}
