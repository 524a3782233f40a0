// Stand-in for the game itself: the types and members of the game that the plug-in calls, each doing in the plainest
// form what the plug-in's code and comments say the game does. A hooked method runs its On.* hooks around its own
// body (GameHooks.cs). The host builds the world that a session plays in: rooms, players and creatures.
using System;
using System.Collections.Generic;
using System.Linq;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using static On.Hooks;

/// <summary>
/// In this stub two values compare by reference. A Name built from a string therefore equals no
/// registered value with the same string, so `SlugCatClass ==
/// MoreSlugcatsEnums.SlugcatStatsName.Slugpup` is false for a player made from "Slugpup" on the
/// command line. In the game, ExtEnum values holding the same entry compare equal.
/// </summary>
public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = new();
    public readonly string value;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register) values.Add(value);
    }

    public void Unregister() => values.Remove(value);
    public override string ToString() => value;
}

public enum SoundID { Fire_Spear_Explode, Fire_Spear_Ignite, SS_AI_Give_The_Mark_Boom }

public static class ModManager
{
    public static bool MSC, MMF, Expedition;
    public static List<Mod> ActiveMods = new();

    public class Mod { public string id; }
}

public class RainWorld
{
    public bool ExpeditionMode;

    public RainWorld() { Custom.rainWorld = this; }
    public void OnModsInit() => Run<On.RainWorld.orig_OnModsInit>(s => { })(this);
    public void PostModsInit() => Run<On.RainWorld.orig_PostModsInit>(s => { })(this);
}

public class ProcessManager
{
    public RainWorld rainWorld;
    // What the menu chose: an arena sitting, or else the story of this slugcat.
    public bool arenaSitting;
    public SlugcatStats.Name storyCharacter;

    public ProcessManager(RainWorld rainWorld) { this.rainWorld = rainWorld; }
}

public class RainWorldGame
{
    public World world;
    public GameSession session;
    public RoomCamera[] cameras = new RoomCamera[0];
    int nextIssuedId;

    public RainWorldGame(ProcessManager manager) => Run<On.RainWorldGame.orig_ctor>((s, m) =>
    {
        s.world = new World(s);
        s.session = m.arenaSitting ? new ArenaGameSession(s) : new StoryGameSession(m.storyCharacter, s);
    })(this, manager);

    public List<AbstractCreature> Players => session.Players;
    public bool IsStorySession => session is StoryGameSession;
    public bool IsArenaSession => session is ArenaGameSession;
    public StoryGameSession GetStorySession => session as StoryGameSession;
    public ArenaGameSession GetArenaGameSession => session as ArenaGameSession;
    public SlugcatStats.Name StoryCharacter => GetStorySession?.saveStateNumber;
    public bool AllPlayersRealized => Players.All(p => p.realizedCreature != null);
    public AbstractCreature FirstAlivePlayer => Players.FirstOrDefault(p => p.realizedCreature?.dead != true);
    public EntityID GetNewID() => new(-1, nextIssuedId++);

    public void Update() => Run<On.RainWorldGame.orig_Update>(s =>
    {
        s.GetArenaGameSession?.Update();
        foreach (var room in s.world.abstractRooms) room.realizedRoom?.Update();
    })(this);
}

public class GameSession
{
    public RainWorldGame game;
    public List<AbstractCreature> Players = new();

    public GameSession(RainWorldGame game) { this.game = game; }
}

public class StoryGameSession : GameSession
{
    public SlugcatStats.Name saveStateNumber;
    public SaveState saveState = new();

    public StoryGameSession(SlugcatStats.Name saveStateNumber, RainWorldGame game) : base(game) { this.saveStateNumber = saveStateNumber; }
}

public class SaveState { public MiscWorldSaveData miscWorldSaveData = new(); }

public class MiscWorldSaveData { public bool memoryArraysFrolicked; }

public class ArenaGameSession : GameSession
{
    public ChallengeMeta chMeta;

    public ArenaGameSession(RainWorldGame game) : base(game) => Run<On.ArenaGameSession.orig_ctor>((s, g) => { })(this, game);
    public void Update() => Run<On.ArenaGameSession.orig_Update>(s => { })(this);

    public class ChallengeMeta { public bool oobProtect; }
}

public class World
{
    public RainWorldGame game;
    public List<AbstractRoom> abstractRooms = new();

    public World(RainWorldGame game) { this.game = game; }
    public AbstractRoom GetAbstractRoom(WorldCoordinate pos) => abstractRooms[pos.room];
}

public class AbstractRoom
{
    public string name;
    public int index;
    public bool shelter;
    public Room realizedRoom;
    public List<AbstractPhysicalObject> entities = new();

    public AbstractRoom(string name, World world, bool shelter)
    {
        this.name = name;
        this.shelter = shelter;
        index = world.abstractRooms.Count;
        world.abstractRooms.Add(this);
    }

    public void AddEntity(AbstractPhysicalObject ent) => entities.Add(ent);
    public void RealizeRoom(World world, RainWorldGame game) => realizedRoom = new Room(game, world, this);
}

public struct WorldCoordinate
{
    public int room, x, y, abstractNode;
    public WorldCoordinate(int room, int x, int y, int abstractNode) { this.room = room; this.x = x; this.y = y; this.abstractNode = abstractNode; }
}

public struct EntityID
{
    public int spawner, number;
    public EntityID(int spawner, int number) { this.spawner = spawner; this.number = number; }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    /// <summary>
    /// This stub has one collision layer, and AddObject puts every physical object in layer 0. The
    /// game keeps several layers and files each object under its own collision layer.
    /// </summary>
    public List<PhysicalObject>[] physicalObjects = { new() };
    public List<UpdatableAndDeletable> updateList = new();
    public bool water, waterInverted;
    public int defaultWaterLevel = -1;

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom) { this.game = game; this.world = world; this.abstractRoom = abstractRoom; }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is PhysicalObject physicalObject) physicalObjects[0].Add(physicalObject);
    }

    public void RemoveObject(UpdatableAndDeletable obj)
    {
        updateList.Remove(obj);
        if (obj is PhysicalObject physicalObject) physicalObjects[0].Remove(physicalObject);
    }

    // Each object updates once; what is slated for deletion leaves the room.
    public void Update()
    {
        foreach (var obj in updateList.ToArray()) if (!obj.slatedForDeletetion) obj.Update(false);
        foreach (var obj in updateList.Where(o => o.slatedForDeletetion).ToArray()) RemoveObject(obj);
    }

    // The stand-in room has no walls to block a view, plays no sound and alerts no creature.
    public bool VisualContact(Vector2 a, Vector2 b) => true;
    public void PlaySound(SoundID soundId, Vector2 pos) { }
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) { }
    public void InGameNoise(Noise.InGameNoise noise) { }
}

public class Noise
{
    public struct InGameNoise
    {
        public InGameNoise(Vector2 pos, float strength, PhysicalObject sourceObject, float interesting) { }
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu) { }
    public virtual void Destroy() => slatedForDeletetion = true;
}

// The effects last one update in the stand-in.
public class CosmeticSprite : UpdatableAndDeletable
{
    public override void Update(bool eu) => Destroy();
}

public class Spark : CosmeticSprite
{
    public Spark(Vector2 pos, Vector2 vel, Color color, object lizard, int standardLifeTime, int exceptionalLifeTime) { }
}

public class ShockWave : CosmeticSprite
{
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime) { }
}

public class Explosion
{
    public class ExplosionLight : CosmeticSprite
    {
        public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color lightColor) { }
    }

    public class ExplosionSmoke : CosmeticSprite
    {
        public ExplosionSmoke(Vector2 pos, Vector2 vel, float intensity) { }
    }
}

public class LightSource : UpdatableAndDeletable
{
    public Color color;
    public bool requireUpKeep, stayAlive, noGameplayImpact;
    public float? setRad, setAlpha;
    public Vector2? setPos;

    public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject) { this.color = color; }

    // A light that requires upkeep goes away in any update in which it was not kept alive.
    public override void Update(bool eu)
    {
        if (requireUpKeep && !stayAlive) Destroy();
        stayAlive = false;
    }
}

public class AbstractPhysicalObject
{
    public class AbstractObjectType : ExtEnum<AbstractObjectType>
    {
        public static readonly AbstractObjectType Creature = new("Creature", true), Spear = new("Spear", true);
        public AbstractObjectType(string value, bool register = false) : base(value, register) { }
    }

    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public AbstractRoom Room => world.GetAbstractRoom(pos);
    // The game realizes its own object types here; the stand-in knows none of them.
    public virtual void Realize() => Run<On.AbstractPhysicalObject.orig_Realize>(s => { })(this);

    public void RealizeInRoom()
    {
        Realize();
        realizedObject?.PlaceInRoom(Room.realizedRoom);
    }
}

public class AbstractSpear : AbstractPhysicalObject
{
    public int stuckInWallCycles;

    /// <summary>
    /// The explosive argument is ignored here. The game's AbstractSpear stores it, and an explosive
    /// spear realizes as an explosive spear.
    /// </summary>
    public AbstractSpear(World world, Spear realizedObject, WorldCoordinate pos, EntityID ID, bool explosive) : base(world, AbstractObjectType.Spear, realizedObject, pos, ID) { }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureState state;

    public AbstractCreature(World world, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID) { }
    public Creature realizedCreature => realizedObject as Creature;
}

public class CreatureState { }

public class HealthState : CreatureState { public float health = 1f; }

public class PlayerState : HealthState
{
    public int playerNumber, foodInStomach;
    public SlugcatStats.Name slugcatCharacter;
    public double permanentDamageTracking;

    public PlayerState(int playerNumber, SlugcatStats.Name slugcatCharacter) { this.playerNumber = playerNumber; this.slugcatCharacter = slugcatCharacter; }
}

public class CentipedeState : HealthState
{
    public bool[] shells;
    public CentipedeState(int segments) { shells = Enumerable.Repeat(true, segments).ToArray(); }
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public Name(string value, bool register = false) : base(value, register) { }
    }

    public Name name;
    public float runspeedFac = 1f, loudnessFac = 1f, corridorClimbSpeedFac = 1f, poleClimbSpeedFac = 1f;

    /// <summary>
    /// Both arguments go unused beyond the name, and all the speed and loudness factors stay at 1
    /// for every slugcat. The game sets these factors from the slugcat's name and lowers them when
    /// the slugcat is malnourished.
    /// </summary>
    public SlugcatStats(Name slugcat, bool malnourished) { name = slugcat; }
}

public class MultiplayerUnlocks
{
    public class SandboxUnlockID : ExtEnum<SandboxUnlockID>
    {
        public static readonly SandboxUnlockID Slugcat = new("Slugcat", true);
        public SandboxUnlockID(string value, bool register = false) : base(value, register) { }
    }
}

public class BodyChunk
{
    public PhysicalObject owner;
    public int index;
    public Vector2 pos, vel;
    /// <summary>
    /// Every chunk here gets a radius of 5. In the game each creature or item passes its own radius
    /// and mass when it builds its chunks.
    /// </summary>
    public float rad = 5f, restrictInRoomRange = 1000f, defaultRestrictInRoomRange = 1000f;
    public bool collideWithTerrain = true;

    public BodyChunk(PhysicalObject owner, int index) { this.owner = owner; this.index = index; }
}

public class SharedPhysics
{
    public struct CollisionResult
    {
        public PhysicalObject obj;
        public BodyChunk chunk;
        public PhysicalObject.Appendage.Pos onAppendagePos;
        public CollisionResult(PhysicalObject obj, BodyChunk chunk, PhysicalObject.Appendage.Pos onAppendagePos) { this.obj = obj; this.chunk = chunk; this.onAppendagePos = onAppendagePos; }
    }
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public struct RoomPalette { }

public class RoomCamera
{
    public RainWorldGame game;
    public Room room;
    public RoomPalette currentPalette;
    public List<SpriteLeaser> spriteLeasers = new();

    public RoomCamera(RainWorldGame game, Room room) { this.game = game; this.room = room; }

    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
            obj.ApplyPalette(this, rCam, rCam.currentPalette);
        }
    }
}

// Draws a player as twelve plain sprites, one for each part of its body.
public class GraphicsModule : IDrawable
{
    public PhysicalObject owner;

    public GraphicsModule(PhysicalObject owner) { this.owner = owner; }
    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => sLeaser.sprites = Enumerable.Range(0, 12).Select(i => new FSprite("Futile_White")).ToArray();
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
    public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) { }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public class Appendage { public class Pos { } }

    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public List<Creature.Grasp> grabbedBy = new();
    public GraphicsModule graphicsModule;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject, int chunks = 1)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        abstractPhysicalObject.realizedObject = this;
        bodyChunks = Enumerable.Range(0, chunks).Select(i => new BodyChunk(this, i)).ToArray();
    }

    public BodyChunk firstChunk => bodyChunks[0];

    // The object goes to the middle of the tile of its position.
    public void PlaceInRoom(Room placeRoom)
    {
        placeRoom.AddObject(this);
        foreach (var chunk in bodyChunks) chunk.pos = new Vector2(abstractPhysicalObject.pos.x * 20f + 10f, abstractPhysicalObject.pos.y * 20f + 10f);
    }
}

public class PlayerCarryableItem : PhysicalObject
{
    public int forbiddenToPlayer;
    public PlayerCarryableItem(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject) { }
}

public class Weapon : PlayerCarryableItem, IDrawable
{
    public enum Mode { Free, Thrown, StuckInCreature, StuckInWall, Carried, OnBack }

    public Mode mode;
    public Creature thrownBy;
    public Color color;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject) { }

    public virtual void ChangeMode(Mode newMode) => mode = newMode;

    public virtual void Thrown(Creature thrownBy, Vector2 thrownPos, Vector2? firstFrameTraceFromPos, IntVector2 throwDir, float frc, bool eu)
    {
        this.thrownBy = thrownBy;
        firstChunk.pos = thrownPos;
        firstChunk.vel = new Vector2(throwDir.x, throwDir.y) * (40f * frc);
        ChangeMode(Mode.Thrown);
    }

    public virtual bool HitSomething(SharedPhysics.CollisionResult result, bool eu) => false;
    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => sLeaser.sprites = new[] { new FSprite("Futile_White") };
    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) { }
}

public class Spear : Weapon
{
    public float spearDamageBonus = 1f;
    public Vector2? stuckInWall;

    public Spear(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject, world) { }

    public AbstractSpear abstractSpear => abstractPhysicalObject as AbstractSpear;
    // A spear stuck in a wall is held by its beam until it is set free; the stand-in keeps no other beam state.
    public bool hasHorizontalBeamState => mode == Mode.StuckInWall;
    public void resetHorizontalBeamState() { }

    // A hit on a creature: the creature says whether the spear sticks in it, and takes the spear's damage.
    public override bool HitSomething(SharedPhysics.CollisionResult result, bool eu)
    {
        if (result.obj is not Creature creature) return false;
        bool stuck = creature.SpearStick(this, spearDamageBonus, result.chunk, result.onAppendagePos, firstChunk.vel);
        creature.Violence(firstChunk, firstChunk.vel, result.chunk, result.onAppendagePos, Creature.DamageType.Stab, spearDamageBonus, 20f);
        ChangeMode(stuck ? Mode.StuckInCreature : Mode.Free);
        return true;
    }
}

public class Creature : PhysicalObject
{
    public enum DamageType { Blunt, Stab }

    public class Grasp
    {
        public enum Shareability { CanOnlyShareWithNonExclusive, CanNotShare, NonExclusive }

        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed) { this.grabber = grabber; this.grabbed = grabbed; this.graspUsed = graspUsed; }
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public bool dead;
    public int stun;

    public Creature(AbstractCreature abstractCreature, World world, int chunks = 1) : base(abstractCreature, chunks)
    {
        this.abstractCreature = abstractCreature;
        abstractCreature.state ??= new HealthState();
    }

    public CreatureState State => abstractCreature.state;
    public BodyChunk mainBodyChunk => firstChunk;

    /// <summary>
    /// The shareability, dominance and pacifying arguments are ignored, and the grab always
    /// succeeds, replacing whatever that hand held. In the game a grab can fail against another
    /// creature's grasp, depending on shareability and dominance.
    /// </summary>
    public bool Grab(PhysicalObject obj, int graspUsed, int chunkGrabbed, Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying) => Run<On.Creature.orig_Grab>((s, o, g, c, sh, d, ov, p) =>
    {
        if (s.grasps[g] != null) s.ReleaseGrasp(g);
        s.grasps[g] = new Grasp(s, o, g);
        o.grabbedBy.Add(s.grasps[g]);
        if (o is Weapon weapon) weapon.ChangeMode(Weapon.Mode.Carried);
        return true;
    })(this, obj, graspUsed, chunkGrabbed, shareability, dominance, overrideEquallyDominant, pacifying);

    public void ReleaseGrasp(int grasp)
    {
        grasps[grasp].grabbed.grabbedBy.Remove(grasps[grasp]);
        grasps[grasp] = null;
    }

    public virtual bool SpearStick(Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction) => true;

    /// <summary>
    /// The stub takes the damage off health unchanged and adds the stun bonus unchanged. The game
    /// first scales damage by the creature type's damage resistance.
    /// </summary>
    public virtual void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
    {
        if (State is HealthState healthState) healthState.health -= damage;
        stun += (int)stunBonus;
    }
}

public class Player : Creature
{
    public enum BodyModeIndex { Default, WallClimb }
    public enum ObjectGrabability { CantGrab, OneHand, BigOneHand, TwoHands, Drag }

    public struct InputPackage
    {
        public int y;
        public bool pckp;
    }

    public class SpearOnBack
    {
        public Player owner;
        public Spear spear;
        public bool interactionLocked;

        public SpearOnBack(Player owner) { this.owner = owner; }

        public void SpearToBack(Spear spr)
        {
            for (int i = 0; i < owner.grasps.Length; i++) if (owner.grasps[i]?.grabbed == spr) owner.ReleaseGrasp(i);
            spear = spr;
            spr.ChangeMode(Weapon.Mode.OnBack);
        }
    }

    public SlugcatStats.Name SlugCatClass;
    public SlugcatStats slugcatStats;
    public SpearOnBack spearOnBack;
    public InputPackage[] input = new InputPackage[10];
    public BodyModeIndex bodyMode;
    public float rainDeath, drown, airInLungs = 1f, aerobicLevel;
    public bool exhausted, lungsExhausted;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) => Run<On.Player.orig_ctor>((s, ac, w) =>
    {
        s.SlugCatClass = s.playerState.slugcatCharacter;
        s.slugcatStats = new SlugcatStats(s.SlugCatClass, false);
        s.spearOnBack = new SpearOnBack(s);
        s.graphicsModule = new GraphicsModule(s);
    })(this, abstractCreature, world);

    public PlayerState playerState => State as PlayerState;
    public int FoodInStomach => playerState.foodInStomach;
    public void SubtractFood(int sub) => playerState.foodInStomach = Math.Max(0, playerState.foodInStomach - sub);
    public bool CanPutSpearToBack => spearOnBack != null && spearOnBack.spear == null;
    public int FreeHand() => Array.FindIndex(grasps, g => g == null);
    public void SlugcatGrab(PhysicalObject obj, int graspUsed) => Grab(obj, graspUsed, 0, Grasp.Shareability.CanOnlyShareWithNonExclusive, 0.5f, true, true);

    /// <summary>
    /// The throw here always goes to the right at full force. In the game a throw follows the
    /// direction the player faces and its input.
    /// </summary>
    public void ThrowObject(int grasp, bool eu)
    {
        if (grasps[grasp]?.grabbed is not Weapon weapon) return;
        ReleaseGrasp(grasp);
        weapon.Thrown(this, mainBodyChunk.pos, null, new IntVector2(1, 0), 1f, eu);
    }

    // The game's own rules: anything carryable that nobody holds; of those in reach, the nearest.
    public bool CanIPickThisUp(PhysicalObject obj) => Run<On.Player.orig_CanIPickThisUp>((s, o) => o is PlayerCarryableItem && o.grabbedBy.Count == 0)(this, obj);

    /// <summary>
    /// favorSpears is ignored here: the nearest candidate wins, whatever its type. In the game the
    /// value weighs spears against other items when choosing what to pick up.
    /// </summary>
    public PhysicalObject PickupCandidate(float favorSpears) => Run<On.Player.orig_PickupCandidate>((s, f) => s.room.physicalObjects[0]
        .Where(o => Custom.DistLess(s.firstChunk.pos, o.firstChunk.pos, o.firstChunk.rad + 40f) && s.CanIPickThisUp(o))
        .OrderBy(o => (o.firstChunk.pos - s.firstChunk.pos).magnitude).FirstOrDefault())(this, favorSpears);

    /// <summary>
    /// Only the hooks run here, around an empty body. The game's own update moves the player and
    /// acts on its input, for example by picking up or swallowing, so here held pickup has an
    /// effect only where a hook adds one.
    /// </summary>
    public override void Update(bool eu) => Run<On.Player.orig_Update>((s, e) => { })(this, eu);
    public void Die() => Run<On.Player.orig_Die>(s => s.dead = true)(this);
}

public class Lizard : Creature
{
    public Lizard(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }

    // The stand-in lizard faces right, its head shield to the front: a hit that travels left meets the shield, which
    // keeps a spear from sticking and cuts the damage to a tenth.
    public bool HitHeadShield(Vector2 direction) => direction.x < 0f;

    public override bool SpearStick(Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos onAppendagePos, Vector2 direction)
        => Run<On.Lizard.orig_SpearStick>((s, src, d, c, a, dir) => !s.HitHeadShield(dir))(this, source, dmg, chunk, onAppendagePos, direction);

    public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, DamageType type, float damage, float stunBonus)
        => Run<On.Lizard.orig_Violence>((s, src, dir, c, a, t, d, st) => base.Violence(src, dir, c, a, t, dir.HasValue && HitHeadShield(dir.Value) ? d * 0.1f : d, st))(this, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
}

public class Centipede : Creature
{
    public bool Red;
    public int shellJustFellOff = -1;

    public Centipede(AbstractCreature abstractCreature, World world) : base(abstractCreature, world, 3) { abstractCreature.state = new CentipedeState(bodyChunks.Length); }

    public CentipedeState CentiState => State as CentipedeState;
    // A red centipede's shell keeps a spear from sticking, and cuts a hit's damage to 0.05 and its stun to 0.2.
    bool Shelled(BodyChunk chunk) => Red && chunk != null && (CentiState.shells[chunk.index] || chunk.index == shellJustFellOff);

    public override bool SpearStick(Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction)
        => Run<On.Centipede.orig_SpearStick>((s, src, d, c, a, dir) => !s.Shelled(c))(this, source, dmg, chunk, appPos, direction);

    public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
        => Run<On.Centipede.orig_Violence>((s, src, dir, c, a, t, d, st) => base.Violence(src, dir, c, a, t, Shelled(c) ? d * 0.05f : d, Shelled(c) ? st * 0.2f : st))(this, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
}

public class Vulture : Creature
{
    // The mask covers the head, the stand-in vulture's first chunk, and keeps a spear from sticking there.
    public bool mask = true;

    public Vulture(AbstractCreature abstractCreature, World world) : base(abstractCreature, world, 2) { }

    public override bool SpearStick(Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction)
        => Run<On.Vulture.orig_SpearStick>((s, src, d, c, a, dir) => !(s.mask && c.index == 0))(this, source, dmg, chunk, appPos, direction);
}

public class Scavenger : Creature
{
    public Scavenger(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }

    // Takes the object into a free hand.
    public void PickUpAndPlaceInInventory(PhysicalObject obj) => Run<On.Scavenger.orig_PickUpAndPlaceInInventory>((s, o) =>
    {
        int hand = Array.FindIndex(s.grasps, g => g == null);
        if (hand >= 0) s.Grab(o, hand, 0, Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false);
    })(this, obj);
}

public class GarbageWorm : Creature
{
    public GarbageWorm(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
}

// A pole mimic holds what it has caught in its stick chunks, a daddy long legs in its tentacles' grab chunks.
public class PoleMimic : Creature
{
    public BodyChunk[] stickChunks = new BodyChunk[2];

    public PoleMimic(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
    public override void Update(bool eu) => Run<On.PoleMimic.orig_Update>((s, e) => { })(this, eu);
}

public class DaddyLongLegs : Creature
{
    public DaddyTentacle[] tentacles = { new(), new() };

    public DaddyLongLegs(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
    public override void Update(bool eu) => Run<On.DaddyLongLegs.orig_Update>((s, e) => { })(this, eu);
}

public class DaddyTentacle { public BodyChunk grabChunk; }

public class CreatureTemplate
{
    public enum Type { StandardGroundCreature, LizardTemplate }
}

public class Oracle
{
    public enum OracleID { SL, SS }

    public OracleID ID;
    public Room room;

    public Oracle(OracleID ID, Room room) { this.ID = ID; this.room = room; }
}

public class OracleBehavior
{
    public Oracle oracle;
    public OracleBehavior(Oracle oracle) { this.oracle = oracle; }
}

public class Conversation
{
    public enum ID { Moon_Misc_Item, Pebbles_White }

    public class DialogueEvent
    {
        public Conversation owner;
        public DialogueEvent(Conversation owner) { this.owner = owner; }
    }

    public class TextEvent : DialogueEvent
    {
        public string text;
        public TextEvent(Conversation owner, int initialWait, string text, int textLinger) : base(owner) { this.text = text; }
    }

    public ID id;
    public List<DialogueEvent> events = new();
    public SlugcatStats.Name currentSaveFile;

    public Conversation(ID id, SlugcatStats.Name currentSaveFile) { this.id = id; this.currentSaveFile = currentSaveFile; }
}

public class SLOracleBehaviorHasMark : OracleBehavior
{
    public class MiscItemType : ExtEnum<MiscItemType>
    {
        public static readonly MiscItemType NA = new("NA", true), Spear = new("Spear", true);
        public MiscItemType(string value, bool register = false) : base(value, register) { }
    }

    // Moon's words on an item she is shown; the game's own lines are one line naming it in the stand-in.
    public class MoonConversation : Conversation
    {
        public MiscItemType describeItem;

        public MoonConversation(ID id, OracleBehavior slOracleBehaviorHasMark, MiscItemType describeItem) : base(id, slOracleBehaviorHasMark.oracle.room.game.StoryCharacter)
        {
            this.describeItem = describeItem;
            AddEvents();
        }

        public void AddEvents() => Run<On.SLOracleBehaviorHasMark.MoonConversation.orig_AddEvents>(s => s.events.Add(new TextEvent(s, 0, "It is a " + s.describeItem + ".", 0)))(this);
    }

    public SLOracleBehaviorHasMark(Oracle oracle) : base(oracle) { }

    // The game's own answer: a spear is a spear; of anything else the stand-in has nothing to say.
    public MiscItemType TypeOfMiscItem(PhysicalObject item) => Run<On.SLOracleBehaviorHasMark.orig_TypeOfMiscItem>((s, i) => i is Spear ? MiscItemType.Spear : MiscItemType.NA)(this, item);
}

public class SSOracleBehavior : OracleBehavior
{
    public class ConversationBehavior { }

    // Pebbles' words; the game's own conversation is one line naming it in the stand-in.
    public class PebblesConversation : Conversation
    {
        public class PauseAndWaitForStillEvent : DialogueEvent
        {
            public int pauseFrames;
            public PauseAndWaitForStillEvent(Conversation owner, ConversationBehavior convBehav, int pauseFrames) : base(owner) { this.pauseFrames = pauseFrames; }
        }

        public SSOracleBehavior owner;
        public ConversationBehavior convBehav;

        public PebblesConversation(SSOracleBehavior owner, ConversationBehavior convBehav, ID id) : base(id, owner.oracle.room.game.StoryCharacter)
        {
            this.owner = owner;
            this.convBehav = convBehav;
            AddEvents();
        }

        public void AddEvents() => Run<On.SSOracleBehavior.PebblesConversation.orig_AddEvents>(s => s.events.Add(new TextEvent(s, 0, s.id.ToString(), 0)))(this);
    }

    public bool playerEnteredWithMark;

    public SSOracleBehavior(Oracle oracle) : base(oracle) { }

    // Slugpups are players of the Slugpup class; a stray creature, in the stand-in, is a lizard in the room.
    public bool CheckSlugpupsInRoom() => oracle.room.physicalObjects[0].OfType<Player>().Any(p => p.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Slugpup);
    public CreatureTemplate.Type CheckStrayCreatureInRoom() => oracle.room.physicalObjects[0].OfType<Lizard>().Any() ? CreatureTemplate.Type.LizardTemplate : CreatureTemplate.Type.StandardGroundCreature;
    // The game's joke about the creature; the stand-in tells none.
    public void CreatureJokeDialog() { }
}

namespace RWCustom
{
    public class Custom
    {
        public static RainWorld rainWorld;

        public static Vector2 RNV()
        {
            float angle = UnityEngine.Random.value * 2f * (float)Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static bool DistLess(Vector2 a, Vector2 b, float dist) => (a - b).magnitude < dist;
    }

    public struct IntVector2
    {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static readonly SlugcatStats.Name Spear = new("Spear", true), Slugpup = new("Slugpup", true);
        }
    }
}

namespace Expedition
{
    public static class ExpeditionGame
    {
        public static List<string> activeUnlocks = new();
    }
}
