// Stand-in for the hook events that the game's hook generator makes (On.*), in its shape: for each hooked method an
// orig_ delegate (the method as it was), a hook_ delegate (a hook, handed orig) and an event. A hooked stand-in method
// runs its hooks around its own body through Hooks.Run: the newest hook outermost, each handed the next one in as orig.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace On
{
    public static class Hooks
    {
        static readonly Dictionary<(Delegate, Delegate), Delegate> chains = new();

        public static T Run<T>(T body) where T : Delegate
        {
            // A field-like event keeps its handlers in a private static field of the same name, so
            // the orig_ delegate's name without its prefix finds them; null means no hook is
            // added.
            var hooks = (Delegate)typeof(T).DeclaringType.GetField(typeof(T).Name.Substring("orig_".Length), BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (hooks == null) return body;
            // Adding or removing a hook gives a new combined delegate, so a changed hook set
            // builds a new chain rather than reusing the old one.
            if (!chains.TryGetValue((hooks, body), out var chain))
            {
                chain = body;
                var args = typeof(T).GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                foreach (var hook in hooks.GetInvocationList())
                {
                    // The invocation list runs oldest first, so each pass wraps the chain so far
                    // and the newest hook ends outermost.
                    chain = Expression.Lambda<T>(Expression.Invoke(Expression.Constant(hook), args.Prepend<Expression>(Expression.Constant(chain, typeof(T)))), args).Compile();
                }
                chains[(hooks, body)] = chain;
            }
            return (T)chain;
        }
    }

    public class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
        public static event hook_PostModsInit PostModsInit;
    }

    public class RainWorldGame
    {
        public delegate void orig_ctor(global::RainWorldGame self, global::ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::RainWorldGame self, global::ProcessManager manager);
        public static event hook_ctor ctor;
        public delegate void orig_Update(global::RainWorldGame self);
        public delegate void hook_Update(orig_Update orig, global::RainWorldGame self);
        public static event hook_Update Update;
    }

    public class ArenaGameSession
    {
        public delegate void orig_ctor(global::ArenaGameSession self, global::RainWorldGame game);
        public delegate void hook_ctor(orig_ctor orig, global::ArenaGameSession self, global::RainWorldGame game);
        public static event hook_ctor ctor;
        public delegate void orig_Update(global::ArenaGameSession self);
        public delegate void hook_Update(orig_Update orig, global::ArenaGameSession self);
        public static event hook_Update Update;
    }

    public class AbstractPhysicalObject
    {
        public delegate void orig_Realize(global::AbstractPhysicalObject self);
        public delegate void hook_Realize(orig_Realize orig, global::AbstractPhysicalObject self);
        public static event hook_Realize Realize;
    }

    public class Creature
    {
        public delegate bool orig_Grab(global::Creature self, global::PhysicalObject obj, int graspUsed, int chunkGrabbed, global::Creature.Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying);
        public delegate bool hook_Grab(orig_Grab orig, global::Creature self, global::PhysicalObject obj, int graspUsed, int chunkGrabbed, global::Creature.Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying);
        public static event hook_Grab Grab;
    }

    public class Player
    {
        public delegate void orig_ctor(global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public static event hook_ctor ctor;
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;
        public delegate void orig_Die(global::Player self);
        public delegate void hook_Die(orig_Die orig, global::Player self);
        public static event hook_Die Die;
        public delegate bool orig_CanIPickThisUp(global::Player self, global::PhysicalObject obj);
        public delegate bool hook_CanIPickThisUp(orig_CanIPickThisUp orig, global::Player self, global::PhysicalObject obj);
        public static event hook_CanIPickThisUp CanIPickThisUp;
        public delegate global::PhysicalObject orig_PickupCandidate(global::Player self, float favorSpears);
        public delegate global::PhysicalObject hook_PickupCandidate(orig_PickupCandidate orig, global::Player self, float favorSpears);
        public static event hook_PickupCandidate PickupCandidate;
    }

    public class Lizard
    {
        public delegate bool orig_SpearStick(global::Lizard self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos onAppendagePos, Vector2 direction);
        public delegate bool hook_SpearStick(orig_SpearStick orig, global::Lizard self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos onAppendagePos, Vector2 direction);
        public static event hook_SpearStick SpearStick;
        public delegate void orig_Violence(global::Lizard self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos onAppendagePos, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Lizard self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos onAppendagePos, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
    }

    public class Centipede
    {
        public delegate bool orig_SpearStick(global::Centipede self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public delegate bool hook_SpearStick(orig_SpearStick orig, global::Centipede self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public static event hook_SpearStick SpearStick;
        public delegate void orig_Violence(global::Centipede self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Centipede self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
    }

    public class Vulture
    {
        public delegate bool orig_SpearStick(global::Vulture self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public delegate bool hook_SpearStick(orig_SpearStick orig, global::Vulture self, global::Weapon source, float dmg, global::BodyChunk chunk, global::PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public static event hook_SpearStick SpearStick;
    }

    public class Scavenger
    {
        public delegate void orig_PickUpAndPlaceInInventory(global::Scavenger self, global::PhysicalObject obj);
        public delegate void hook_PickUpAndPlaceInInventory(orig_PickUpAndPlaceInInventory orig, global::Scavenger self, global::PhysicalObject obj);
        public static event hook_PickUpAndPlaceInInventory PickUpAndPlaceInInventory;
    }

    public class PoleMimic
    {
        public delegate void orig_Update(global::PoleMimic self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::PoleMimic self, bool eu);
        public static event hook_Update Update;
    }

    public class DaddyLongLegs
    {
        public delegate void orig_Update(global::DaddyLongLegs self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::DaddyLongLegs self, bool eu);
        public static event hook_Update Update;
    }

    public class SLOracleBehaviorHasMark
    {
        public delegate global::SLOracleBehaviorHasMark.MiscItemType orig_TypeOfMiscItem(global::SLOracleBehaviorHasMark self, global::PhysicalObject item);
        public delegate global::SLOracleBehaviorHasMark.MiscItemType hook_TypeOfMiscItem(orig_TypeOfMiscItem orig, global::SLOracleBehaviorHasMark self, global::PhysicalObject item);
        public static event hook_TypeOfMiscItem TypeOfMiscItem;

        public class MoonConversation
        {
            public delegate void orig_AddEvents(global::SLOracleBehaviorHasMark.MoonConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SLOracleBehaviorHasMark.MoonConversation self);
            public static event hook_AddEvents AddEvents;
        }
    }

    public class SSOracleBehavior
    {
        public class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            public static event hook_AddEvents AddEvents;
        }
    }
}
