/*
 * Hooks game creature behaviour, oracle dialogue and mod startup around a throwing knife and a
 * timed bloodlust state, and holds the per-player and per-knife state that drives them.
 * CreatureHooks, MoonDialogue and MurderDMS each expose a static Apply that subscribes handlers to
 * game events. The creature handlers read the options and the bloodlust queries to decide whether
 * to bypass armor, refuse a grab or release a player. MurdererRef.Update advances one tick of a
 * player's charge, bloodlust timer and cooldown, changing the player's stats when bloodlust starts
 * and ends. KnifeRef.Update counts down a random delay and then puts the knife in the player's
 * hand or on their back, and both classes stop acting once their weak references no longer
 * resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

namespace TheMurderer
{
	/// <summary>
	/// Every handler here wraps an original game method: it either short-circuits with its own
	/// result or falls through to orig, so when its conditions don't match the game's behaviour is
	/// unchanged.
	/// </summary>
	public class CreatureHooks
	{
		/// <summary>
		/// Subscribing with += adds a handler on each call, so calling Apply twice would run every
		/// handler twice per event.
		/// </summary>
		public static void Apply()
		{
			On.Lizard.SpearStick += MurderSpearStickLiz;
			On.Lizard.Violence += MurderArmorLiz;

			On.Centipede.SpearStick += MurderSpearStickCenti;
			On.Centipede.Violence += MurderArmorCenti;

			On.Creature.Grab += Creature_Grab;
			On.Vulture.SpearStick += Vulture_SpearStick;
			On.PoleMimic.Update += PoleMimic_Update;
			On.DaddyLongLegs.Update += DaddyLongLegs_Update;

			On.Scavenger.PickUpAndPlaceInInventory += Scavenger_PickUpAndPlaceInInventory;
		}

		/// <summary>
		/// Returning without calling orig skips the pickup entirely when the scavenger option is
		/// on; other objects, or the option off, go through to orig.
		/// </summary>
		private static void Scavenger_PickUpAndPlaceInInventory(On.Scavenger.orig_PickUpAndPlaceInInventory orig, Scavenger self, PhysicalObject obj)
		{
			if (obj is MurderKnife && MurderOptions.ScavNoTouchConfig.Value)
			{
				return;
			}
			orig(self, obj);
		}

		/// <summary>
		/// Runs after orig so that any grab the tentacles made this update is dropped again before
		/// the next one. Only a tentacle holding a chunk of a bloodlusting player loses it; grips
		/// on anything else are kept, and empty grabChunk slots are passed over by the
		/// null-conditional.
		/// </summary>
		private static void DaddyLongLegs_Update(On.DaddyLongLegs.orig_Update orig, DaddyLongLegs self, bool eu)
		{
			orig(self, eu);
			for (int i = 0; i < self.tentacles.Length; i++)
			{
				if (self.tentacles[i].grabChunk?.owner is Player p && MurderEnums.TryGetBloodlust(p))
				{
					self.tentacles[i].grabChunk = null;
				}
			}
		}

		/// <summary>
		/// Same pattern as the long-legs hook: after orig, any stuck chunk belonging to a
		/// bloodlusting player is cleared so the mimic cannot keep hold of it, while null entries
		/// are skipped.
		/// </summary>
		private static void PoleMimic_Update(On.PoleMimic.orig_Update orig, PoleMimic self, bool eu)
		{
			orig(self, eu);
			for (int i = 0; i < self.stickChunks.Length; i++)
			{
				if (self.stickChunks[i]?.owner is Player p && MurderEnums.TryGetBloodlust(p))
				{
					self.stickChunks[i] = null;
				}
			}
		}

		private static bool Vulture_SpearStick(On.Vulture.orig_SpearStick orig, Vulture self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction)
		{
			// With IgnoreVultMask on, forcing true makes the knife stick regardless of vulture armor.
			// This applies always, or only during bloodlust when IgnoreArmorOnlyBloodlust is set.
			if (source is MurderKnife knife && chunk != null && (MurderEnums.TryGetBloodlustFromKnife(knife) || !MurderOptions.IgnoreArmorOnlyBloodlust.Value) && MurderOptions.IgnoreVultMask.Value)
			{
				// chunk != null is required, so a hit with no body chunk still goes to orig.
				return true;
			}
			return orig(self, source, dmg, chunk, appPos, direction);
		}

		/// <summary>
		/// Returning false reports the grab as failed without calling orig. There are two separate
		/// refusals: a scavenger or garbage worm may not take the knife when its option is set, and
		/// no creature other than a player may grab a player in bloodlust, so other players can
		/// still carry one.
		/// </summary>
		private static bool Creature_Grab(On.Creature.orig_Grab orig, Creature self, PhysicalObject obj, int graspUsed, int chunkGrabbed, Creature.Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying)
		{
			if (obj is MurderKnife && (self is Scavenger && MurderOptions.ScavNoTouchConfig.Value || self is GarbageWorm && MurderOptions.WormNoTouchConfig.Value))
			{
				return false;
			}
			if (self is not Player && obj is Player p && MurderEnums.TryGetBloodlust(p))
			{
				return false;
			}


			return orig(self, obj, graspUsed, chunkGrabbed, shareability, dominance, overrideEquallyDominant, pacifying);
		}

		//MurderArmor
		private static void MurderArmorCenti(On.Centipede.orig_Violence orig, Centipede self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
		{
			// The boost applies only to a red centipede hit on a chunk whose shell is still on, or
			// whose shell just came off; the index range check keeps shells[hitChunk.index] in
			// bounds. Dividing by 0.05 multiplies damage by 20 and dividing by 0.2 multiplies
			// stunBonus by 5, so a hit of 1.1 damage reaches orig as 22.
			if (source != null && source.owner is MurderKnife knife && (MurderEnums.TryGetBloodlustFromKnife(knife) || !MurderOptions.IgnoreArmorOnlyBloodlust.Value) && self.Red && hitChunk != null && hitChunk.index >= 0 && hitChunk.index < self.CentiState.shells.Length && (self.CentiState.shells[hitChunk.index] || hitChunk.index == self.shellJustFellOff) && MurderOptions.IgnoreCentiArmor.Value)
			{
				damage /= 0.05f;
				stunBonus /= 0.2f;
			}
			orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
		}
		/// <summary>
		/// Scales damage up only when HitHeadShield reports that the hit direction struck the head
		/// shield. Dividing by 0.1 multiplies by 10, so 0.8 becomes 8; unlike the centipede hook,
		/// stunBonus is passed through unchanged.
		/// </summary>
		private static void MurderArmorLiz(On.Lizard.orig_Violence orig, Lizard self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus)
		{
			if (source != null && source.owner is MurderKnife knife && (MurderEnums.TryGetBloodlustFromKnife(knife) || !MurderOptions.IgnoreArmorOnlyBloodlust.Value) && hitChunk != null && self.HitHeadShield(directionAndMomentum.Value) && MurderOptions.IgnoreLizArmor.Value)
			{
				damage /= 0.1f;
			}
			orig(self, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
		}
		/// <summary>
		/// Returning true makes the knife count as stuck in the lizard without asking orig; when
		/// any condition fails, orig decides.
		/// </summary>
		private static bool MurderSpearStickLiz(On.Lizard.orig_SpearStick orig, Lizard self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos onAppendagePos, Vector2 direction)
		{
			if (source is MurderKnife knife && (MurderEnums.TryGetBloodlustFromKnife(knife) || !MurderOptions.IgnoreArmorOnlyBloodlust.Value) && chunk != null && MurderOptions.IgnoreLizArmor.Value)
			{
				return true;
			}
			return orig(self, source, dmg, chunk, onAppendagePos, direction);
		}
		/// <summary>
		/// Mirrors the lizard hook, gated by the centipede armor option instead; unlike the damage
		/// hook it does not check for the red variant or for shells.
		/// </summary>
		private static bool MurderSpearStickCenti(On.Centipede.orig_SpearStick orig, Centipede self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction)
		{
			if (source is MurderKnife knife && (MurderEnums.TryGetBloodlustFromKnife(knife) || !MurderOptions.IgnoreArmorOnlyBloodlust.Value) && chunk != null && MurderOptions.IgnoreCentiArmor.Value)
			{
				return true;
			}
			return orig(self, source, dmg, chunk, appPos, direction);
		}
	}

	/// <summary>
	/// Tracks one thrown knife for its owner and, after a delay counted in calls to Update, returns
	/// it to the owner's hand or back.
	/// </summary>
	public class KnifeRef
	{
		public WeakReference<MurderKnife> knifeRef;
		public WeakReference<Player> playerRef;
		public int knifereturncooldown;

		/// <summary>
		/// Random.Range with integers excludes the upper bound, hence the +1: with a minimum of 40
		/// and a maximum of 80, the delay is any whole number from 40 to 80 inclusive.
		/// </summary>
		public KnifeRef(Player player, MurderKnife knife)
		{
			this.knifeRef = new WeakReference<MurderKnife>(knife);
			this.playerRef = new WeakReference<Player>(player);
			this.knifereturncooldown = UnityEngine.Random.Range(MurderOptions.MinKnifeReturnTime.Value, MurderOptions.MaxKnifeReturnTime.Value + 1);
		}

		public void Update()
		{
			// Counting down returns early, so the return attempt happens on the first call after
			// the counter reaches zero.
			if (this.knifereturncooldown > 0)
			{
				this.knifereturncooldown--;
				return;
			}
			// Once either object has been collected the reference stays empty, so every later call
			// exits here.
			if (!this.knifeRef.TryGetTarget(out MurderKnife knife) || !this.playerRef.TryGetTarget(out Player player))
			{
				return;
			}
			// While the counter is zero but the knife is in another room, nothing resets the
			// counter, so this check repeats on every call until the rooms match.
			if (this.knifereturncooldown == 0 && knife != null && player != null && !knife.slatedForDeletetion && !player.slatedForDeletetion && knife.room == player.room)
			{
				// A retry sets the counter to 60, which sends the next attempt back through the
				// countdown above.
				if (knife.stuckInWall != null && MurderOptions.NoReturnStuckInWall.Value)
				{
					Debug.Log("Knife stuck in wall! do not return! try again in 1 second");
					this.knifereturncooldown = 60;
					return;
				}
				else if (player.FreeHand() != -1)
				{
					// A knife in a horizontal beam state is first turned back into an ordinary
					// free weapon before it is grabbed: the beam state is reset, it collides with
					// terrain again, its stuck-in-wall cycle count is cleared and it switches to
					// Free mode.
					if (knife.hasHorizontalBeamState)
					{
						knife.resetHorizontalBeamState();
						knife.stuckInWall = new Vector2?(default);
						knife.firstChunk.collideWithTerrain = true;
						knife.abstractSpear.stuckInWallCycles = 0;
						knife.ChangeMode(Weapon.Mode.Free);
					}
					player.SlugcatGrab(knife, player.FreeHand());
					player.room?.PlaySound(SoundID.SS_AI_Give_The_Mark_Boom, player.mainBodyChunk, false, 1f, 0.5f);
					return;
				}
				else if (player.CanPutSpearToBack)
				{
					if (knife.hasHorizontalBeamState)
					{
						knife.resetHorizontalBeamState();
						knife.stuckInWall = new Vector2?(default);
						knife.firstChunk.collideWithTerrain = true;
						knife.abstractSpear.stuckInWallCycles = 0;
						knife.ChangeMode(Weapon.Mode.Free);
					}
					// Reached only when no hand is free; the same beam-state cleanup has already
					// run, so the back slot receives a free knife.
					player.spearOnBack.SpearToBack(knife);
					player.room?.PlaySound(SoundID.SS_AI_Give_The_Mark_Boom, player.mainBodyChunk, false, 1f, 0.5f);
					return;
				}
				else
				{
					Debug.Log("Knife grabbing/spearToBack failed! trying again in 1 second");
					this.knifereturncooldown = 60;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Per-player bloodlust state. Charge, timer and cooldown are counted in calls to Update, and
	/// bloodlustenabled is derived from the timer rather than stored.
	/// </summary>
	public class MurdererRef
	{
		public WeakReference<Player> playerRef;
		public int bloodlustcharge;
		public int bloodlusttimer;
		public bool bloodlustenabled => this.bloodlusttimer > 0;
		public int bloodlustcooldown;
		/// <summary>
		/// Holds the previous update's bloodlustenabled, so Update can act once on the start and
		/// end of bloodlust instead of on every tick.
		/// </summary>
		public bool lastbloodlustenabled;
		/// <summary>
		/// The light that follows the player during bloodlust; null when none exists.
		/// </summary>
		public LightSource redlight;
		/// <summary>
		/// Seeded from the config at construction and not changed in this file.
		/// </summary>
		public int cheatDeathCount;

		/// <summary>
		/// Decremented toward zero on each Update; nothing in this file raises it.
		/// </summary>
		public int invtimer;



		/// <summary>
		/// Maps the option string to a player sprite index, e.g. "Tail" reads sprite 10 and "Head"
		/// reads sprite 3; "None" and any unrecognised value fall back to white.
		/// </summary>
		public Color sparkColor
		{
			get
			{
				switch (MurderOptions.SparkColorCorrespond.Value)
				{
					case "None":
						break;
					case "Head":
						return this.GetColorFromPlayerSprite(3);
					case "Face":
						return this.GetColorFromPlayerSprite(9);
					case "Body":
						return this.GetColorFromPlayerSprite(0);
					case "Arms":
						return this.GetColorFromPlayerSprite(5);
					case "Hips":
						return this.GetColorFromPlayerSprite(1);
					case "Legs":
						return this.GetColorFromPlayerSprite(4);
					case "Tail":
						return this.GetColorFromPlayerSprite(10);
				}
				return Color.white;
			}
		}

		/// <summary>
		/// Same mapping as sparkColor, except that "None" or an unmatched setting gives red.
		/// </summary>
		public Color auraColor
		{
			get
			{
				switch (MurderOptions.AuraColorCorrespond.Value)
				{
					case "None":
						break;
					case "Head":
						return this.GetColorFromPlayerSprite(3);
					case "Face":
						return this.GetColorFromPlayerSprite(9);
					case "Body":
						return this.GetColorFromPlayerSprite(0);
					case "Arms":
						return this.GetColorFromPlayerSprite(5);
					case "Hips":
						return this.GetColorFromPlayerSprite(1);
					case "Legs":
						return this.GetColorFromPlayerSprite(4);
					case "Tail":
						return this.GetColorFromPlayerSprite(10);
				}
				return Color.red;
			}
		}
		public MurdererRef(Player player)
		{
			this.playerRef = new WeakReference<Player>(player);
			this.cheatDeathCount = MurderOptions.CheatDeathCountConfig.Value;
		}

		/// <summary>
		/// Scans the cameras showing the player's room for the sprite leaser that draws the
		/// player's graphics module and returns the color of sprite i from the first match. White
		/// comes back when the player is gone, there are no cameras, or no camera is drawing the
		/// player.
		/// </summary>
		public Color GetColorFromPlayerSprite(int i)
		{
			if (!this.playerRef.TryGetTarget(out Player player) || player.room?.game?.cameras == null)
				return Color.white;

			foreach (var camera in player.room.game.cameras)
			{
				if (camera?.room != player.room)
					continue;

				foreach (var spriteLeaser in camera.spriteLeasers)
				{
					if (spriteLeaser.drawableObject != player.graphicsModule)
						continue;
					return spriteLeaser.sprites[i].color;
				}
			}

			return Color.white;
		}

		/// <summary>
		/// Each call is one tick, in a fixed order: invulnerability countdown, cooldown effects,
		/// charging, then the active or inactive branch, and finally keeping the light on the
		/// player. The charging block needs bloodlust off and the cooldown at zero, so a new
		/// bloodlust can only start after the previous cooldown has run out.
		/// </summary>
		public void Update()
		{
			if (!this.playerRef.TryGetTarget(out Player player)) { return; }
			if (this.invtimer > 0) this.invtimer--;
			// Each cooldown tick emits one spark and one puff of smoke until the cooldown reaches
			// zero.
			if (this.bloodlustcooldown > 0)
			{
				Vector2 direction = Custom.RNV();
				if (player.room != null)
					player.room.AddObject(new Spark(player.mainBodyChunk.pos + direction * UnityEngine.Random.value * 40f, direction * Mathf.Lerp(4f, 10f, UnityEngine.Random.value), Color.Lerp(Color.black, Color.red, UnityEngine.Random.value), null, 4, 8));
				if (player.room != null)
					player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 0.9f));
				this.bloodlustcooldown--;
			}
			// Charging also needs at least the bloodlust food cost in the stomach, so a player
			// short of food cannot build charge.
			if (!this.bloodlustenabled && this.bloodlustcooldown == 0 && player.FoodInStomach >= MurderOptions.BloodHungerCost.Value)
			{
				// timer for activating
				if (player.input[0].pckp && player.input[0].y == 1 && this.bloodlustcharge < 80)
				{
					// to make sure players can't spearcut and get more spears to shake
					if (player.spearOnBack != null)
					{
						player.spearOnBack.interactionLocked = true;
					}
					Vector2 direction = Custom.RNV();
					if (player.room != null)
						player.room.AddObject(new Spark(player.mainBodyChunk.pos + direction * UnityEngine.Random.value * 40f, direction * Mathf.Lerp(4f, 10f, UnityEngine.Random.value), Color.Lerp(Color.black, Color.red, UnityEngine.Random.value), null, 4, 8));
					this.bloodlustcharge++;
				}
				// The charge only decays when pickup and up are both released; holding just one of
				// them freezes it. Holding both from 0 reaches the threshold after 80 updates, and
				// letting go at 50 drains the charge back to 0 over 50 updates.
				if (!player.input[0].pckp && player.input[0].y != 1 && this.bloodlustcharge > 0)
				{
					this.bloodlustcharge--;
				}
				// enable bloodlust
				if (this.bloodlustcharge == 80)
				{
					// Starting bloodlust sets the timer from the config, clears the charge and
					// subtracts the food cost once; the noise at radius 8000 is raised in the room
					// as the effects play.
					this.bloodlusttimer = MurderOptions.BloodlustTimerConfig.Value;
					this.bloodlustcharge = 0;
					// pop fx
					if (player.room != null)
						player.room.AddObject(new ShockWave(player.mainBodyChunk.pos, 100f, 1f, 30));
					if (player.room != null)
						player.room.AddObject(new Explosion.ExplosionLight(player.mainBodyChunk.pos, 100f, 1f, 3, Color.white));
					for (int i = 0; i < 10; i++)
					{
						if (player.room != null)
							player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
					}
					if (player.room != null)
						player.room.PlaySound(SoundID.Fire_Spear_Explode, player.mainBodyChunk.pos);

					player.SubtractFood(MurderOptions.BloodHungerCost.Value);

					if (player.room != null)
						player.room.InGameNoise(new Noise.InGameNoise(player.mainBodyChunk.pos, 8000f, player, 1f));
				}
			}

			if (this.bloodlustenabled)
			{
				// Stats are raised only on the first active tick, while lastbloodlustenabled is
				// still false.
				if (!this.lastbloodlustenabled)
				{
					player.slugcatStats.runspeedFac = 2.5f;
					player.slugcatStats.loudnessFac = 2f;
					player.slugcatStats.corridorClimbSpeedFac = 2f;
					player.slugcatStats.poleClimbSpeedFac = 2.5f;
				}
				// The light is created once and then reused; if the player has no room, creation
				// is tried again on later ticks.
				if (this.redlight == null && player.room != null)
				{
					this.redlight = new LightSource(player.mainBodyChunk.pos, false, Color.red, player)
					{
						requireUpKeep = true,
						setRad = 100f,
						setAlpha = 1f,
						noGameplayImpact = true
					};
					player.room.AddObject(this.redlight);
				}
				Vector2 direction = Custom.RNV();
				if (player.room != null)
					player.room.AddObject(new Spark(player.mainBodyChunk.pos + direction * UnityEngine.Random.value * 40f, direction * Mathf.Lerp(4f, 30f, UnityEngine.Random.value), Color.Lerp(Color.black, Color.red, UnityEngine.Random.value), null, 4, 18));
				this.lastbloodlustenabled = true;
				// Decrementing after the effects means a timer of N gives exactly N active
				// updates; once it hits zero, the next call takes the else branch.
				this.bloodlusttimer--;
			}
			else
			{
				// Destroy is called on every inactive tick while a light is still referenced; the
				// block at the end drops the reference once the light is slated for deletion.
				this.redlight?.Destroy();
				// Runs once, on the first inactive tick after bloodlust: it sets the stats to
				// fixed base values rather than restoring earlier ones, starts the cooldown and
				// plays the expiry effects.
				if (this.lastbloodlustenabled)
				{
					this.lastbloodlustenabled = false;
					player.slugcatStats.runspeedFac = 1.75f;
					player.slugcatStats.loudnessFac = 1.35f;
					player.slugcatStats.corridorClimbSpeedFac = 1.6f;
					player.slugcatStats.poleClimbSpeedFac = 1.8f;
					this.bloodlustcooldown = MurderOptions.BloodlustCooldownConfig.Value;

					// expire fx
					if (player.room != null)
						player.room.AddObject(new ShockWave(player.mainBodyChunk.pos, 100f, 1f, 30));
					if (player.room != null)
						player.room.AddObject(new Explosion.ExplosionLight(player.mainBodyChunk.pos, 100f, 1f, 3, Color.white));
					for (int j = 0; j < 5; j++)
					{
						if (player.room != null)
							player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
					}
					if (player.room != null)
						player.room.PlaySound(SoundID.Fire_Spear_Ignite, player.mainBodyChunk, false, 0.5f, 1f);

					if (player.room != null)
						player.room.InGameNoise(new Noise.InGameNoise(player.mainBodyChunk.pos, 8000f, player, 1f));
				}
			}
			// The light was created with requireUpKeep, so stayAlive and its position are
			// refreshed here on every tick it exists. Once it is slated for deletion the field is
			// cleared, so a new light can be made the next time.
			if (this.redlight != null)
			{
				this.redlight.stayAlive = true;
				this.redlight.setPos = player.mainBodyChunk.pos;
				if (this.redlight.slatedForDeletetion)
				{
					this.redlight = null;
				}
			}
		}

	}

	/// <summary>
	/// Only its static Apply and hook methods are used; no instance is created in this file.
	/// </summary>
	public class MoonDialogue : UpdatableAndDeletable
	{
		public static void Apply()
		{
			On.SLOracleBehaviorHasMark.MoonConversation.AddEvents += MoonKnife;
			On.SLOracleBehaviorHasMark.TypeOfMiscItem += MoonKnifeType;
			On.SSOracleBehavior.PebblesConversation.AddEvents += PebblesDialogue;
		}

		/// <summary>
		/// Tags the knife with a custom item type so the conversation hook below can recognise it;
		/// every other item keeps the game's own classification.
		/// </summary>
		private static SLOracleBehaviorHasMark.MiscItemType MoonKnifeType(On.SLOracleBehaviorHasMark.orig_TypeOfMiscItem orig, SLOracleBehaviorHasMark moon, PhysicalObject item)
		{
			if (item is MurderKnife)
			{
				return MurderEnums.MurderKnifeDialogue;
			}
			else
			{
				return orig(moon, item);
			}
		}

		private static void MoonKnife(On.SLOracleBehaviorHasMark.MoonConversation.orig_AddEvents orig, SLOracleBehaviorHasMark.MoonConversation self)
		{
			// Only the misc-item conversation about the knife is replaced with these lines instead
			// of calling orig; every other conversation goes to orig unchanged.
			if (self.id == Conversation.ID.Moon_Misc_Item && self.describeItem == MurderEnums.MurderKnifeDialogue)
			{
				self.events.Add(new Conversation.TextEvent(self, 0, "Um, where did you find this?", 70));
				self.events.Add(new Conversation.TextEvent(self, 0, "This was a tool once used to prepare food for consumption. But...", 70));
				self.events.Add(new Conversation.TextEvent(self, 0, "It looks old... and yet, it's still very sharp! There isn't any sign of rust anywhere!", 70));
				self.events.Add(new Conversation.TextEvent(self, 0, "Did another Iterator give you this? It's the only possibility I can currently think of.", 70));
				self.events.Add(new Conversation.TextEvent(self, 0, "Not to mention this strange feeling... As if i'm being...", 70));
				self.events.Add(new Conversation.TextEvent(self, 10, "...", 80));

				self.events.Add(new Conversation.TextEvent(self, 0, "Y-You can have it back! Take it with you on your travels far away from here!", 70));
				self.events.Add(new Conversation.TextEvent(self, 0, "Maybe it's just me, but you should be very careful around it, little creature.", 70));
				// Two extra closing lines are added only when the save file is the Murderer
				// campaign.
				if (self.currentSaveFile.value == "Murderer")
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "Although... you don't seem all too worried.", 70));
					self.events.Add(new Conversation.TextEvent(self, 0, "These old circuits of mine just aren't what they used to be...", 70));
				}
			}
			else
				orig(self);
		}

		// Murderer And Pebbles
		private static void PebblesDialogue(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
		{
			// Falls back to orig unless the story character is Murderer and the oracle is SS, so
			// other campaigns and oracles are untouched.
			if (self.owner.oracle.room.game.StoryCharacter?.value != "Murderer" || self.owner.oracle.ID != Oracle.OracleID.SS)
			{
				orig(self);
				return;
			}

			// Only the Pebbles_White conversation is rewritten; other conversation ids still reach
			// orig in the else branch.
			if (self.id == Conversation.ID.Pebbles_White)
			{
				// The opening depends on playerEnteredWithMark: one branch adds two greeting lines
				// and a short pause, the other a wait of 210, before the shared lines.
				if (!self.owner.playerEnteredWithMark)
				{
					self.events.Add(new Conversation.TextEvent(self, 0, ".  .  .", 0));
					self.events.Add(new Conversation.TextEvent(self, 0, "...is this reaching you?", 0));
					self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 4));
				}
				else
				{
					self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 210));
				}
				self.events.Add(new Conversation.TextEvent(self, 0, "A vicious little beast, on the floor of my chamber. I'd recognize that expression anywhere.", 0));
				// Each <LINE> marker splits a single text event across several lines of dialogue.
				self.events.Add(new Conversation.TextEvent(self, 0, "The one my overseers have been pestering me about." +
					"<LINE>Another lowly creature hellbent on slaughtering everything it finds.", 0));
				self.events.Add(new Conversation.TextEvent(self, 0, "Had you come by earlier perhaps I could have introduced you to a potential friend." +
					"<LINE>But alas, time is never kind to any of us.", 0));
				self.events.Add(new Conversation.TextEvent(self, 0, "You seem to enjoy the act of killing, the images showed you even taking down creatures that had no interest in eating you." +
					"<LINE>So much killing, and what for? Each one you kill will simply wake up again just like you.", 0));
				self.events.Add(new Conversation.TextEvent(self, 0, "Such a vile and meaningless way of life you've chosen can only lead to a horrible fate." +
					"<LINE>And there is no going back from it once it's too late.", 0));
				self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 10));
				// The two routing lines differ only in whether the final sentence about the mark
				// is appended.
				if (self.owner.playerEnteredWithMark)
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "I doubt you'll want that, so for your sake, I urge you to take another path: Go to the west past the Farm Arrays, and then down into the earth" +
					"<LINE>where the land fissures, as deep as you can reach, where the ancients built their temples and danced their silly rituals.", 0));
				}
				else
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "I doubt you'll want that, so for your sake, I urge you to take another path: Go to the west past the Farm Arrays, and then down into the earth" +
					"<LINE>where the land fissures, as deep as you can reach, where the ancients built their temples and danced their silly rituals." +
					"<LINE>The mark I gave you will let you through.", 0));
				}
				self.events.Add(new Conversation.TextEvent(self, 0, "Whether you'll take this opportunity or not is up to you.", 0));
				self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 20));
				// The closing is the first matching case: frolicking in the memory arrays comes
				// before slugpups, which come before a stray creature, and a plain farewell is
				// used otherwise. The slugpup and creature cases also call CreatureJokeDialog on
				// the owner.
				if (self.owner.oracle.room.game.IsStorySession && self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.memoryArraysFrolicked)
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "At the end of time none of this will matter I suppose, but it would be nice if you took another way out." +
						"<LINE>One free of... frolicking in my memory arrays. There is a perfectly good access shaft right here.", 0));
				}
				else if (ModManager.MSC && self.owner.CheckSlugpupsInRoom())
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "Best of luck to you, and your family. There is nothing else I can do.", 0));
					self.events.Add(new Conversation.TextEvent(self, 0, "I must resume my work.", 0));
					self.owner.CreatureJokeDialog();
				}
				else if (ModManager.MMF && self.owner.CheckStrayCreatureInRoom() != CreatureTemplate.Type.StandardGroundCreature)
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "Best of luck to you, and your companion. There is nothing else I can do.", 0));
					self.events.Add(new Conversation.TextEvent(self, 0, "I must resume my work.", 0));
					self.owner.CreatureJokeDialog();
				}
				else
				{
					self.events.Add(new Conversation.TextEvent(self, 0, "Best of luck to you, little murderer. I must resume my work.", 0));
				}
			}
			else
			{
				orig(self);
			}
		}
	}

	/// <summary>
	/// Registers default DressMySlugcat sprites for the Murderer once all mods have initialised.
	/// </summary>
	public class MurderDMS
	{
		/// <summary>
		/// Limits setup to the first PostModsInit call, even if the event fires again.
		/// </summary>
		static bool Applied = false;
		public static void Apply()
		{
			On.RainWorld.PostModsInit += DMSDefault;
		}

		static void DMSDefault(On.RainWorld.orig_PostModsInit orig, RainWorld self)
		{
			orig(self);
			// Applied is set before the mod check and before setup, so neither a missing mod nor a
			// thrown exception is retried on later calls.
			if (!Applied)
			{
				Applied = true;
				if (ModManager.ActiveMods.Any(m => m.id == "dressmyslugcat"))
				{
					// Any exception from the other mod's API is logged instead of being allowed to
					// break PostModsInit.
					try
					{
						SetupDMS();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}

				}
			}
		}

		/// <summary>
		/// Adds the same customization for player numbers 0 to 3: all seven body sprites point at
		/// one sprite sheet with a white tint, plus a custom tail shape. DMSDefault calls this only
		/// after finding the mod among the active mods, so the DressMySlugcat types are used only
		/// when that mod is loaded.
		/// </summary>
		static void SetupDMS()
		{
			string sprite = "dalnetia.themurdererskin";

			for (int i = 0; i < 4; i++) // 遍历四个玩家
			{
				DressMySlugcat.SpriteDefinitions.AddSlugcatDefault(new DressMySlugcat.Customization()
				{
					Slugcat = "Murderer",
					PlayerNumber = i,
					CustomSprites = new List<DressMySlugcat.CustomSprite>()
					{
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "HEAD",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "FACE",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "BODY",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "ARMS",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "HIPS",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "LEGS",
							SpriteSheetID = sprite,
							Color = Color.white
						},
						new DressMySlugcat.CustomSprite()
						{
							Sprite = "TAIL",
							SpriteSheetID = sprite,
							Color = Color.white
						}
					},
					CustomTail = new DressMySlugcat.CustomTail()
	{
		Length = 5f,
		Wideness = 1.5f,
		Roundness = 0.1f,
		AsymTail = false,
		ForbidTailResize = false,
		CustTailShape = true,
		Color = Color.white
	}
				});
			}
		}
	}
}
