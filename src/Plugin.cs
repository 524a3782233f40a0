/*
 * Adds a knife-wielding slugcat mode to Rain World through BepInEx and On-hooks: OnEnable
 * registers enums, dialogue, cosmetics, the knife object type and creature hooks, then attaches
 * the hooks below. Each murderer player gets per-player state when it is constructed, and that
 * state is updated every frame; the death hook reads it to let the player survive some deaths.
 * Constructing a game or arena session raises a static flag, and the matching Update hook spends
 * that flag once to spawn knives for murderers. Pickup hooks restrict which weapons murderers may
 * take and move knives to the front of the pickup choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using UnityEngine;
using Fisobs.Core;
using Random = UnityEngine.Random;
using Custom = RWCustom.Custom;

namespace TheMurderer;

[BepInDependency("io.github.dual.fisobs")]
[BepInDependency("dressmyslugcat", BepInDependency.DependencyFlags.SoftDependency)]
[BepInPlugin(MOD_ID, "The Murderer", "1.3")]
public class Plugin : BaseUnityPlugin
{
    /// <summary>
    /// Serves both as the BepInEx plugin GUID and as the key under which the options interface is
    /// registered in Init.
    /// </summary>
    public const string MOD_ID = "dalnetia.themurderer";

    /// <summary>
    /// Keeps the OnModsInit work to a single run, since that hook can fire more than once.
    /// </summary>
    public static bool Inited;
    /// <summary>
    /// One-shot requests: the constructor hooks set these, and the Update hooks clear them the
    /// first frame their spawn conditions hold, so knives spawn once per game or arena session.
    /// </summary>
    public static bool SpawnTheKnife = false, SpawnTheKnifeArena = false;

    public void OnEnable()
    {
        Logger.LogInfo("OnEnable");
        
        On.RainWorld.OnModsInit += Init;
        
        MurderEnums.RegisterEnums();
        MoonDialogue.Apply();
        MurderDMS.Apply();
        Content.Register(new MurderKnifeFisob());

        CreatureHooks.Apply();

        // The Knife
        On.Player.CanIPickThisUp += MurderGrab;
        On.AbstractPhysicalObject.Realize += MurderRealize;
        On.Player.PickupCandidate += KnifePriority;
        On.ArenaGameSession.ctor += ArenaGameSession_ctor;
        On.ArenaGameSession.Update += MurderKnifeSpawnArena;
        On.RainWorldGame.ctor += RainWorldGame_ctor;
        On.RainWorldGame.Update += MurderKnifeSpawn;

        // Player miscellaneous
        On.Player.ctor += Player_ctor;
        On.Player.Update += Player_Update;

        // Add hitting
        On.Player.Die += Player_Die;
    }

    /// <summary>
    /// Skips vanilla death for a murderer with bloodlust while its invulnerability timer or
    /// cheat-death charges last, except for rain deaths, falling out of the room, deletion or a
    /// body already dead.
    /// </summary>
    private void Player_Die(On.Player.orig_Die orig, Player self)
    {
        if (MurderEnums.TryGetMurderer(self, out MurdererRef murd) && murd.bloodlustenabled)
        {
            // Example: restrictInRoomRange 1000 gives -999; at the default range that is clamped
            // to -500, or to -250 while wall climbing, so the player counts as fallen out once the
            // chunk is below that.
            float killHeight = -self.firstChunk.restrictInRoomRange + 1f;
            if (self.firstChunk.restrictInRoomRange == self.firstChunk.defaultRestrictInRoomRange)
            {
                killHeight = ((self.bodyMode != Player.BodyModeIndex.WallClimb) ? Mathf.Max(killHeight, -500f) : Mathf.Max(killHeight, -250f));
            }
            // Falling out is ignored in water rooms whose water is not inverted and sits at or
            // above -10, and in arenas whose challenge meta turns on out-of-bounds protection.
            bool fellOutOfRoom = self.room != null && self.firstChunk.pos.y < killHeight && (!self.room.water || self.room.waterInverted || self.room.defaultWaterLevel < -10) && !(self.room.game.IsArenaSession && self.room.game.GetArenaGameSession.chMeta != null && self.room.game.GetArenaGameSession.chMeta.oobProtect);

            if (self.room != null && self.rainDeath < 1f && !fellOutOfRoom && !self.slatedForDeletetion && !self.dead && (murd.invtimer > 0 || murd.cheatDeathCount > 0))
            {
                if (self.State is HealthState healthState)
                {
                    healthState.health = 1f;
                }
                self.stun = 0;
                self.drown = 0f;
                self.airInLungs = 1f;
                self.aerobicLevel = 0f;
                self.exhausted = false;
                self.lungsExhausted = false;
                self.playerState.permanentDamageTracking = 0.0;
                // Only a death outside the timer spends a charge. Example: with 2 charges and
                // timer 0, the player survives, the count drops to 1 and the timer goes to 30, and
                // deaths while the timer stays above zero spend no charge.
                if (murd.invtimer <= 0)
                {
                    self.room.AddObject(new ShockWave(self.mainBodyChunk.pos, 100f, 1f, 30));
                    self.room.AddObject(new Explosion.ExplosionLight(self.mainBodyChunk.pos, 100f, 1f, 3, Color.white));
                    for (int j = 0; j < 5; j++)
                    {
                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * Random.value, 1f));
                    }
                    self.room.PlaySound(SoundID.Fire_Spear_Explode, self.mainBodyChunk.pos);
                    murd.invtimer = 30;
                    murd.cheatDeathCount--;
                }
                Debug.Log("Murderer cheated death! (probably)");
                Debug.Log("Player " + self.playerState.playerNumber + " Cheat death count : " + murd.cheatDeathCount);
                return;
            }
        }
        orig(self);
    }

    private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        // The original update runs first, so the per-player state sees this frame's vanilla
        // changes.
        orig(self, eu);
        if (MurderEnums.TryGetMurderer(self, out MurdererRef murd))
        {
            murd.Update();
        }
    }

    private void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
    {
        orig(self, abstractCreature, world);
        // The lookup keeps a player that is constructed again from getting a second Add for the
        // same key, which would fail.
        if (MurderEnums.IsMurderer(self) && !MurderEnums.TryGetMurderer(self, out _))
        {
            MurderEnums.MurdererCWT.Add(self, new MurdererRef(self));
        }
    }



    private void RainWorldGame_ctor(On.RainWorldGame.orig_ctor orig, RainWorldGame self, ProcessManager manager)
    {
        orig(self, manager);
        SpawnTheKnife = true;
    }

    private void MurderKnifeSpawn(On.RainWorldGame.orig_Update orig, RainWorldGame self)
    {
        orig(self);
        // Waits for a story session with every player realized and the first living player in a
        // loaded room, which must be a shelter unless the outside-shelter option is set.
        if (SpawnTheKnife && self.IsStorySession && self.Players.Count > 0 && self.AllPlayersRealized && self.FirstAlivePlayer.Room.realizedRoom != null && (self.FirstAlivePlayer.Room.shelter || MurderOptions.MurderKnifeOutsideShelter.Value))
        {
            // Clearing the flag first means the spawn is tried only once, even when no knife ends
            // up being made.
            SpawnTheKnife = false;
            int knivesPresent = 0;
            int murderers = 0;
            // Knives are counted only in the first living player's room, but each new knife goes
            // into its own player's room.
            foreach (List<PhysicalObject> list in self.FirstAlivePlayer.Room.realizedRoom.physicalObjects)
            {
                foreach (PhysicalObject obj in list)
                {
                    if (obj is MurderKnife)
                    {
                        knivesPresent++;
                    }
                }
            }
            foreach (AbstractCreature ac in self.Players)
            {
                Player player = ac.realizedCreature as Player;
                if (MurderEnums.IsMurderer(player))
                {
                    murderers++;
                }
            }
            // Murderers earlier in the player list are served first. Example: 2 murderers and 1
            // knife present give one new knife to the first murderer, then the count reaches 2 and
            // the loop stops.
            foreach (AbstractCreature absPlayer in self.Players)
            {
                if (knivesPresent >= murderers)
                {
                    break;
                }
                Player realPlayer = absPlayer.realizedCreature as Player;
                if (MurderEnums.IsMurderer(realPlayer))
                {
                    var knife = new MurderKnifeAbstract(absPlayer.world, null, absPlayer.pos, self.GetNewID());
                    absPlayer.Room.AddEntity(knife);
                    knife.RealizeInRoom();
                    // The knife goes to the back slot if one is free, otherwise into a free hand,
                    // otherwise it stays on the ground at the player's position.
                    if (knife.realizedObject != null && realPlayer.CanPutSpearToBack)
                    {
                        realPlayer.spearOnBack.SpearToBack(knife.realizedObject as MurderKnife);
                    }
                    else if (knife.realizedObject != null && realPlayer.FreeHand() != -1)
                    {
                        realPlayer.SlugcatGrab(knife.realizedObject, realPlayer.FreeHand());
                    }
                    knivesPresent++;
                }
            }
        }
    }

    private void ArenaGameSession_ctor(On.ArenaGameSession.orig_ctor orig, ArenaGameSession self, RainWorldGame game)
    {
        orig(self, game);
        SpawnTheKnifeArena = true;
    }

    private void MurderKnifeSpawnArena(On.ArenaGameSession.orig_Update orig, ArenaGameSession self)
    {
        orig(self);
        // Arena knives need every player realized and the arena option on, and unlike the story
        // hook this one counts no existing knives, so each murderer gets one.
        if (SpawnTheKnifeArena && self.Players.Count > 0 && self.Players.All(p => (p.realizedCreature != null)) && MurderOptions.MurderKnifeArena.Value)
        {
            SpawnTheKnifeArena = false;
            foreach (AbstractCreature absPlayer in self.Players)
            {
                Player realPlayer = absPlayer.realizedCreature as Player;
                if (MurderEnums.IsMurderer(realPlayer))
                {
                    var knife = new MurderKnifeAbstract(absPlayer.world, null, absPlayer.pos, self.game.GetNewID());
                    absPlayer.Room.AddEntity(knife);
                    knife.RealizeInRoom();
                    if (knife.realizedObject != null && realPlayer.CanPutSpearToBack)
                    {
                        realPlayer.spearOnBack.SpearToBack(knife.realizedObject as MurderKnife);
                    }
                    else if (knife.realizedObject != null && realPlayer.FreeHand() != -1)
                    {
                        realPlayer.SlugcatGrab(knife.realizedObject, realPlayer.FreeHand());
                    }
                }
            }
        }
    }

    private void MurderRealize(On.AbstractPhysicalObject.orig_Realize orig, AbstractPhysicalObject self)
    {
        orig(self);
        // An abstract object of the knife type that is not a MurderKnifeAbstract cannot realize as
        // a knife, so a MurderKnifeAbstract sharing its ID is added to the same room and realized
        // there.
        if (self.type == MurderEnums.MurderKnifeType && !(self is MurderKnifeAbstract) && self.realizedObject == null)
        {
            var knife = new MurderKnifeAbstract(self.world, null, self.pos, self.ID);
            self.Room.AddEntity(knife);
            knife.RealizeInRoom();
        }
    }

    /// <summary>
    /// Murderer rules are checked first and may decide the result without calling the original
    /// check; anything they leave open falls through to vanilla.
    /// </summary>
    private static bool MurderGrab(On.Player.orig_CanIPickThisUp orig, Player self, PhysicalObject obj)
    {
        // Murderer related
        if (MurderEnums.IsMurderer(self) && obj is Weapon) 
        {
            // A knife, or a plain spear when knife-only is off, is pickable if it is not thrown,
            // carried or on a back, a hand is free, and no spear is already held.
            if ((obj is MurderKnife || (obj is Spear && !MurderOptions.MurderOnlyUseKnife.Value)) && ((obj as Spear).mode != Weapon.Mode.Thrown && (obj as Spear).mode != Weapon.Mode.Carried && (obj as Spear).mode != Weapon.Mode.OnBack) && self.FreeHand() != -1 && !self.grasps.Any(g => g?.grabbed is Spear))
            {
                return true;
            }
            if (obj is Spear && !(obj is MurderKnife) && MurderOptions.MurderOnlyUseKnife.Value)
            {
                return false;
            }
            if (!(obj is Spear) && !MurderOptions.MurderOtherWeapons.Value)
            {
                return false;
            }
        }
        // Nonmurderer related
        if (!MurderEnums.IsMurderer(self) && obj is MurderKnife && MurderOptions.ExclusiveKnife.Value)
        {
            return false;
        }

        // Default result
        return orig(self, obj);
    }

    /// <summary>
    /// Any knife that passes vanilla-style reach tests beats every other candidate, and favorSpears
    /// is used only when none does.
    /// </summary>
    private PhysicalObject KnifePriority(On.Player.orig_PickupCandidate orig, Player self, float favorSpears)
    {
        for (int i = 0; i < self.room.physicalObjects.Length; i++)
        {
            for (int j = 0; j < self.room.physicalObjects[i].Count; j++)
            {
                // Same reach tests as vanilla: not forbidden, within radius plus 40 of the head
                // chunk, and within radius plus 20 or in sight, then CanIPickThisUp, which runs
                // through MurderGrab.
                if ((!(self.room.physicalObjects[i][j] is PlayerCarryableItem) || (self.room.physicalObjects[i][j] as PlayerCarryableItem).forbiddenToPlayer < 1) && Custom.DistLess(self.bodyChunks[0].pos, self.room.physicalObjects[i][j].bodyChunks[0].pos, self.room.physicalObjects[i][j].bodyChunks[0].rad + 40f) && (Custom.DistLess(self.firstChunk.pos, self.room.physicalObjects[i][j].bodyChunks[0].pos, self.room.physicalObjects[i][j].bodyChunks[0].rad + 20f) || self.room.VisualContact(self.mainBodyChunk.pos, self.room.physicalObjects[i][j].bodyChunks[0].pos)) && self.CanIPickThisUp(self.room.physicalObjects[i][j]))
                {
                    // The first qualifying knife in layer and list order is returned, not the
                    // nearest one.
                    if (self.room.physicalObjects[i][j] is MurderKnife)
                    {
                        return self.room.physicalObjects[i][j];
                    }
                }
            }
        }
        return orig(self, favorSpears);
    }

    private void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        orig(self);
        // Options are registered and knife sprites loaded once; each atlas is loaded only if it is
        // not already present, and the log reports which ones were skipped.
        if (!Inited)
        {
            Inited = true;
            Logger.LogInfo("The Murderer is on the loose!");
            Debug.Log("The Murderer is on the loose!");
            MachineConnector.SetRegisteredOI(MOD_ID, MurderOptions.Instance);
            if (!Futile.atlasManager.DoesContainAtlas("atlases/MurderKnife"))
            {
                Futile.atlasManager.LoadImage("atlases/MurderKnife");
                Logger.LogInfo("Knife normal sprite loaded!");
                Debug.Log("Knife normal sprite loaded!");
            }
            else
            {
                Logger.LogInfo("Knife normal sprite not loaded!");
                Debug.Log("Knife normal sprite not loaded!");
            }
            if (!Futile.atlasManager.DoesContainAtlas("atlases/MurderKnifeComic"))
            {
                Futile.atlasManager.LoadImage("atlases/MurderKnifeComic");
                Logger.LogInfo("Knife large sprite loaded!");
                Debug.Log("Knife large sprite loaded!");
            }
            else
            {
                Logger.LogInfo("Knife large sprite not loaded!");
                Debug.Log("Knife large sprite not loaded!");
            }
            if (!Futile.atlasManager.DoesContainAtlas("atlases/MurderKnifeIcon"))
            {
                Futile.atlasManager.LoadImage("atlases/MurderKnifeIcon");
                Logger.LogInfo("Knife icon loaded!");
                Debug.Log("Knife icon loaded!");
            }
            else
            {
                Logger.LogInfo("Knife icon not loaded!");
                Debug.Log("Knife icon not loaded!");
            }
            if (!Futile.atlasManager.DoesContainAtlas("atlases/MurderKnifeSmall"))
            {
                Futile.atlasManager.LoadImage("atlases/MurderKnifeSmall");
                Logger.LogInfo("Knife small sprite loaded!");
                Debug.Log("Knife small sprite loaded!");
            }
            else
            {
                Logger.LogInfo("Knife small sprite not loaded!");
                Debug.Log("Knife small sprite not loaded!");
            }
        }
    }

    public void OnDisable()
    {
        Logger.LogInfo("OnDisable");
        // Undoes the enum registration done in OnEnable.
        MurderEnums.UnregisterEnums();
    }
}
