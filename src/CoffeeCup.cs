/*
 * A cup tool holding five drinks, refilled each time it is revealed. Each use on a point tilts the
 * cup, lowers the coffee mesh by 0.01 and hides the coffee and steam once empty. Using it on a
 * CoffeePlatform puts it down, and if no drinks are left it also hides the platform.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CoffeeCup : Tool
{
    [SerializeField] Transform coffee;
    [SerializeField] GameObject steamEffect;

    float startingCoffeeHeight;

    public int DrinksLeft { get; private set; }

    protected override void Start()
    {
        base.Start();
        startingCoffeeHeight = coffee.localPosition.y;
    }

    protected override void OnReveal() {
        base.OnReveal();
        // Reveal restores the starting level, the mesh, the steam and the count, so a restart
        // gives a full cup.
        coffee.localPosition = new Vector3(0f, startingCoffeeHeight, 0f);
        coffee.gameObject.SetActive(true);
        steamEffect.SetActive(true);
        DrinksLeft = 5;
    }

    public override bool CanBeUsedOnTarget(UseContext useContext)
    {
        return useContext.target is CoffeePlatform;
    }

    public override void UseOnTarget(UseContext context)
    {
        if (context.target is CoffeePlatform)
        {
            PutDown();
        }

        // When the cup is empty the platform is hidden; the cast expects the target to be a
        // CoffeePlatform.
        if (DrinksLeft == 0)
        {
            var platform = context.target as CoffeePlatform;
            platform.Hide();
        }
    }

    public override void Use(UseContext context)
    {
        base.Use(context);
    }

    public override void UseOnPoint(Vector3 pos, Vector3 offsetDir, string trigger = null, Action animCallback = null, bool returnAfterComplete = false)
    {
        // An empty cup ignores the use and leaves the mode unchanged.
        if (DrinksLeft <= 0)
            return;

        mode = WidgetMode.HeldUseOnPoint;

        // The count drops before the tween, so both callbacks see the new value; the last drink
        // leaves 0 and hides the coffee mesh.
        DrinksLeft--;

        audioSource.Play();
        var startLocalRot = transform.localRotation.eulerAngles;
        var newRot = startLocalRot + new Vector3(0f, 0f, 30f);

        var seq = DOTween.Sequence();
        // This OnComplete is set on the sequence returned by Append, so the level drop runs after
        // both rotations finish. The later callback belongs only to the return tween.
        seq.Append(transform.DOLocalRotate(newRot, 0.25f)).OnComplete(() =>
        {
            coffee.localPosition -= new Vector3(0f, 0.01f, 0f);
            coffee.gameObject.SetActive(DrinksLeft > 0);
        });

        seq.Append(transform.DOLocalRotate(startLocalRot, 0.25f).OnComplete(() => 
        {
            mode = WidgetMode.HeldIdle;
            steamEffect.SetActive(DrinksLeft > 0);
        }));
    }
}
