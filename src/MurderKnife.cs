/*
 * Defines the knife as a Spear subclass with its own sprite, a white color and configurable
 * damage, plus the abstract form that realizes it. When a Murderer player throws it, the knife
 * gets a KnifeRef entry in MurderEnums.KnifeCWT. Update then calls that KnifeRef every tick, and
 * the entry is removed once the knife is carried or put on a back.
 */
namespace TheMurderer;
using UnityEngine;

public class MurderKnife : Spear
{
    public MurderKnife(MurderKnifeAbstract abstr) : base(abstr, abstr.world)
    {
    }
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[1];

        // The cases match the skin options offered in MurderOptions; any other stored value falls
        // back to the normal atlas.
        switch (MurderOptions.SelectedKnifeSkin.Value)
        {
            case "Large":
                sLeaser.sprites[0] = new FSprite("atlases/MurderKnifeComic", true);
                break;
            case "Normal":
                sLeaser.sprites[0] = new FSprite("atlases/MurderKnife", true);
                break;
            case "Small":
                sLeaser.sprites[0] = new FSprite("atlases/MurderKnifeSmall", true);
                break;
            default:
                sLeaser.sprites[0] = new FSprite("atlases/MurderKnife", true);
                break;
        }
        AddToContainer(sLeaser, rCam, null);
    }
    public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        // Sets the color to white without calling the base palette logic.
        color = Color.white;
    }
    public override bool HitSomething(SharedPhysics.CollisionResult result, bool eu)
    {
        // The bonus is set from the option on each hit, before the base hit logic runs, so a
        // changed setting applies on the next hit.
        spearDamageBonus = MurderOptions.KnifeDamageConfig.Value;
        return base.HitSomething(result, eu);
    }
    public override void Update(bool eu)
    {
        base.Update(eu);
        if (MurderEnums.KnifeCWT.TryGetValue(this, out KnifeRef knifeRef))
        {
            knifeRef.Update();
        }
    }
    public override void ChangeMode(Weapon.Mode newMode)
    {
        base.ChangeMode(newMode);
        // Being picked up or stowed on a back ends the tracking, so a KnifeRef only lives from a
        // throw until the next pickup.
        if (MurderEnums.KnifeCWT.TryGetValue(this, out _) && (newMode == Weapon.Mode.Carried || newMode == Weapon.Mode.OnBack))
        {
            MurderEnums.KnifeCWT.Remove(this);
        }
    }
    public override void Thrown(Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, RWCustom.IntVector2 throwDir, float frc, bool eu)
    {
        base.Thrown(thrownBy, thrownPos, firstFrameTraceFromPos, throwDir, frc, eu);
        if (thrownBy is Player player && player.IsMurderer())
        {
            // With KnifeReturnOnlyBloodlust off, every throw by a Murderer is tracked; with it on,
            // only throws made in bloodlust are tracked.
            if (player.TryGetBloodlust() || !MurderOptions.KnifeReturnOnlyBloodlust.Value)
            {
                // ConditionalWeakTable.Add throws on a duplicate key, so a knife that is already
                // tracked keeps its existing KnifeRef.
                if (!MurderEnums.KnifeCWT.TryGetValue(this, out _))
                {
                    MurderEnums.KnifeCWT.Add(this, new KnifeRef(player, this));
                }
            }
        }
    }
}

public class MurderKnifeAbstract : AbstractSpear
{
    public MurderKnifeAbstract(World world, MurderKnife realizedObject, WorldCoordinate pos, EntityID ID) : base(world, realizedObject, pos, ID, false)
    {
        type = MurderEnums.MurderKnifeType;
    }
    public override void Realize()
    {
        base.Realize();
        // If the base call left no realized object, a MurderKnife is created here from this
        // abstract object.
        if (realizedObject is null)
        {
            realizedObject = new MurderKnife(this);
        }
    }
}
