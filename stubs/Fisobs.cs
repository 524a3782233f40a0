// Small working replacement of the Fisobs members the plug-in calls: a custom item (a Fisob) registered by its
// object type, with its save-data parser, its properties, its icon and its sandbox unlocks, where the game finds them.
using System.Collections.Generic;
using UnityEngine;

namespace Fisobs.Core
{
    public static class Content
    {
        public static readonly Dictionary<AbstractPhysicalObject.AbstractObjectType, Items.Fisob> Registered = new();

        public static void Register(params Items.Fisob[] content)
        {
            foreach (var fisob in content) Registered[fisob.Type] = fisob;
        }
    }

    public abstract class Icon
    {
        public abstract int Data(AbstractPhysicalObject apo);
        public abstract Color SpriteColor(int data);
        public abstract string SpriteName(int data);
    }

    public struct EntitySaveData
    {
        public WorldCoordinate Pos;
        public EntityID ID;
        public EntitySaveData(WorldCoordinate pos, EntityID id) { Pos = pos; ID = id; }
    }
}

namespace Fisobs.Sandbox
{
    public struct SandboxPerformanceCost
    {
        public float Linear, Exponential;
        public SandboxPerformanceCost(float linear, float exponential) { Linear = linear; Exponential = exponential; }
    }

    public class SandboxUnlock
    {
        public MultiplayerUnlocks.SandboxUnlockID Type, Parent;
        public int Data;
    }
}

namespace Fisobs.Properties
{
    public class ItemProperties
    {
        public virtual void Throwable(Player player, ref bool throwable) { }
        public virtual void LethalWeapon(Scavenger scav, ref bool isLethal) { }
        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }
        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
        public virtual void ScavCollectScore(Scavenger scav, ref int score) { }
    }
}

namespace Fisobs.Items
{
    using Fisobs.Core;
    using Fisobs.Properties;
    using Fisobs.Sandbox;

    public abstract class Fisob
    {
        public readonly AbstractPhysicalObject.AbstractObjectType Type;
        public Icon Icon;
        public SandboxPerformanceCost SandboxPerformanceCost;
        public readonly List<SandboxUnlock> SandboxUnlocks = new();

        protected Fisob(AbstractPhysicalObject.AbstractObjectType type) { Type = type; }

        public void RegisterUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID parent = null, int data = 0) => SandboxUnlocks.Add(new SandboxUnlock { Type = type, Parent = parent, Data = data });

        public abstract AbstractPhysicalObject Parse(World world, EntitySaveData saveData, SandboxUnlock unlock);
        public virtual ItemProperties Properties(PhysicalObject forObject) => null;
    }
}
