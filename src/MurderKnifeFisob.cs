/*
 * Registers the knife with Fisobs: its object type, a sandbox unlock under the Slugcat unlock, a
 * red icon, and the item properties used for it.
 */
namespace TheMurderer;

using Fisobs.Core;
using Fisobs.Properties;
using Fisobs.Sandbox;
using UnityEngine;

public class MurderKnifeFisob : Fisobs.Items.Fisob
{
    public MurderKnifeFisob() : base(MurderEnums.MurderKnifeType)
    {
        Icon = new MurderKnifeIcon();
        SandboxPerformanceCost = new SandboxPerformanceCost(0.2f, 0f);
        RegisterUnlock(MurderEnums.MurderKnifeUnlock, MultiplayerUnlocks.SandboxUnlockID.Slugcat);
    }
    public override AbstractPhysicalObject Parse(World world, EntitySaveData saveData, SandboxUnlock unlock)
    {
        // The unlock argument is ignored; only the position and ID come from the save data, and
        // the object is left unrealized.
        return new MurderKnifeAbstract(world, null, saveData.Pos, saveData.ID);
    }
    public override ItemProperties Properties(PhysicalObject forObject)
    {
        return new MurderKnifeProperties();
    }
}

public class MurderKnifeIcon : Icon
{
    public override int Data(AbstractPhysicalObject apo)
    {
        // Always 0, so the icon's color and sprite never vary per object.
        return 0;
    }
    public override Color SpriteColor(int data)
    {
        return Color.red;
    }
    public override string SpriteName(int data)
    {
        return "atlases/MurderKnifeIcon";
    }
}
