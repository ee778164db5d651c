/*
 * Checks the race world's scripts one by one: some facts build a level with Race, others start
 * from Fresh and Build single components into a bare scene. Physics is never waited for; Send
 * calls the named message method on a component's object, with colliders made by Hit and collision
 * data made by Collide, and EngineHost steps frames or game seconds in between. Results are read
 * from the components, the race counters, ProgressManager's statistics, the pools and the HUD.
 * Each fact ends by requiring EngineHost.Exceptions to be empty, so errors thrown inside callbacks
 * fail the test.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

// The race world: pickups, rockets, damage and revive, flips, enemy kills, effects pools,
// level hazards; then the other level mechanisms and effects.
public class RaceWorldTests
{
    [Fact]
    public void PickupsFeedTheRaceAndTheFlipRewardComesThroughTheBoostsPool()
    {
        // One frame only, so the race has not started yet.
        var race = Race();
        EngineHost.Frame();
        var car = race.carController;
        var hull = car.GetComponentInChildren<PolygonCollider2D>();
        // Before the start a touched coin switches its collider off but neither pays nor hides.
        var early = Pickup(Boosts.enBoost.Coin, 5, 4);
        Send(early, "OnTriggerEnter2D", hull);
        Assert.False(early.GetComponent<Collider2D>().enabled);
        Assert.Equal(0, race.coins);
        Assert.True(early.gameObject.activeSelf);

        RaceRig.RunToStart();
        var hud = InterfaceModel.instance.view;
        var gauges = LablesControll.instance;
        // The gauges are lowered first so each pickup's effect can be read: health 50, nitro 0,
        // rockets 1.
        car.HealthModule.ChangeHealth(-50);
        car.TurboModule.barrel.Value = 0;
        car.WeaponModule.barrel.Value = 1;
        // Costs are what each pickup gives: coin 5, health 10, nitro 20, rocket 5.
        var picks = new[] { Pickup(Boosts.enBoost.Coin, 5, 6), Pickup(Boosts.enBoost.Health, 10, 8), Pickup(Boosts.enBoost.Nitro, 20, 10), Pickup(Boosts.enBoost.Rocket, 5, 12) };
        foreach (var pick in picks) Send(pick, "OnTriggerEnter2D", hull);
        // A coin touched by a collider tagged CarEnemy pays nothing, so the count stays at the
        // first coin's 5.
        Send(Pickup(Boosts.enBoost.Coin, 5, 14), "OnTriggerEnter2D", Hit("Car", "CarEnemy"));
        EngineHost.Frame();
        Assert.Equal(5, race.coins);
        Assert.Equal("5", hud.Coin.text);
        // 50 + 10 = 60 health and 0 + 20 = 20 nitro; rockets go from 1 to 3.
        Assert.Equal(60f, car.HealthModule.Value, 3);
        Assert.Equal(20f, car.TurboModule.barrel.Value, 3);
        Assert.Equal(3f, car.WeaponModule.barrel.Value);
        // Gauge fills are value / 100: 60 gives 0.6 and 20 gives 0.2.
        Assert.Equal(0.6f, gauges.HealthSlider.fillAmount, 3);
        Assert.Equal(0.2f, gauges.TurboSlider.fillAmount, 3);
        Assert.Equal("3", gauges.RocketsLable.text);
        Assert.All(picks, pick => Assert.False(pick.gameObject.activeSelf));
        // Each of the health, nitro and rocket pickups left its particle clone on the car,
        // switched on.
        foreach (var effect in new[] { "HealthParticle", "TurboParticle", "RocketParticle" })
            Assert.True(car.transform.Find(effect + "(Clone)").gameObject.activeSelf);

        // A flip's reward: a nitro pickup made (then reused) by BoostsPool and taken at once.
        BoostsPool.AddBoost(Boosts.enBoost.Nitro, 30, true, car.transform.position);
        var nitro = BoostsPool.BoostDict[Boosts.enBoost.Nitro].Last();
        Assert.False(nitro.activeSelf);
        Assert.Equal(50f, car.TurboModule.barrel.Value, 3);
        // The next nitro request reuses that inactive object and adds 20: 50 becomes 70.
        BoostsPool.AddBoost(Boosts.enBoost.Nitro, 20, true, car.transform.position);
        Assert.Same(nitro, BoostsPool.BoostDict[Boosts.enBoost.Nitro].Last());
        Assert.Equal(70f, car.TurboModule.barrel.Value, 3);
        // Each kind the pool has to make is placed where it was asked for.
        foreach (var type in new[] { Boosts.enBoost.Coin, Boosts.enBoost.Health, Boosts.enBoost.Rocket })
        {
            // For each kind the pool has none of, a new object is placed at the requested point.
            BoostsPool.AddBoost(type, 5, false, new Vector2(40, 3));
            Assert.True(BoostsPool.BoostDict[type].Last().transform.position == new Vector3(40, 3));
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RocketsAimFlyHitAndCountTheirKills()
    {
        var race = Race();
        RaceRig.RunToStart();
        var car = race.carController;
        var enemy = race.carTransforms[1].GetComponent<Car2DAIController>();
        // The rival's weapon is off so only the player's rockets fly until the rival's turn below.
        enemy.WeaponModule.Enabled = false;
        // The aim marker starts with its Image off; two frames later it is shown within 0.5 of the
        // rival.
        var aim = Build<Target>("Aim", t => { t.MyCam = Camera.main; t.gameObject.AddComponent<Image>().enabled = false; });
        EngineHost.Frames(2);
        Assert.True(aim.GetComponent<Image>().enabled);
        Assert.InRange(Vector2.Distance(aim.transform.position, enemy.transform.position), 0f, 0.5f);

        int kills = ProgressManager.instance.game.statistics.killsByRocket;
        float health = enemy.HealthModule.Value;
        // One shot takes 3 to 2; an immediate second Fire launches nothing.
        var rocket = Fire(car);
        Assert.Equal(2f, car.WeaponModule.barrel.Value);
        car.Fire();
        Assert.Equal(2f, car.WeaponModule.barrel.Value);
        // The rocket starts one unit along the car's up vector from the car.
        Assert.True(rocket.transform.position == car.transform.position + car.transform.up);
        // Steps frames until the rocket is within 1 of the rival, for at most 2 s.
        RunUntil(() => Vector2.Distance(rocket.transform.position, enemy.transform.position) <= 1f, 2f);
        Assert.InRange(Vector2.Distance(rocket.transform.position, enemy.transform.position), 0f, 1f);
        var frame = enemy.GetComponentInChildren<PolygonCollider2D>();
        Send(rocket, "OnTriggerEnter2D", frame);
        Assert.False(rocket.gameObject.activeSelf);
        // A hit that leaves the rival alive costs the weapon's dmg and adds no kill.
        Assert.Equal(health - car.WeaponModule.dmg, enemy.HealthModule.Value, 3);
        Assert.Equal(kills, ProgressManager.instance.game.statistics.killsByRocket);

        // A rival's rocket hurts the player's car and shakes the camera.
        var flying = Pool.instance.rockets.Select(r => r.transform).ToList();
        enemy.WeaponModule.Enabled = true;
        RunUntil(() => Pool.instance.rockets.Count != flying.Count, 2f);
        var shot = Pool.instance.rockets.Select(r => r.transform).Except(flying).Single().GetComponent<RocketScript>();
        enemy.WeaponModule.Enabled = false;
        var view = Camera.main.transform.position;
        Send(shot, "OnTriggerEnter2D", car.transform.Find("Body0").GetComponent<Collider2D>());
        // The player's car began with 100 health.
        Assert.Equal(100f - enemy.WeaponModule.dmg, car.HealthModule.Value, 3);
        Assert.NotEqual(view, Camera.main.transform.position);

        // The next hit kills: counted for the rocket achievements, with the race's kill message.
        enemy.HealthModule.ChangeHealth(20 - enemy.HealthModule.Value);
        // A second passes before the next player shot.
        EngineHost.RunSeconds(1f);
        rocket = Fire(car);
        Send(rocket, "OnTriggerEnter2D", frame);
        Assert.Equal(kills + 1, ProgressManager.instance.game.statistics.killsByRocket);
        Assert.Equal(1, race.enemiesKilled);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Kill");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HitsAndRamsTakeHealthPerPartAndTheFirstDeathOpensTheReviveWindow()
    {
        var race = Race();
        RaceRig.RunToStart();
        var car = race.carController;
        var health = car.HealthModule;
        var body = car.SkinerModule.BodySkin.BodySprites;
        var frame = car.transform.Find("Body0");
        var rock = Hit("Ground");
        var spikes = Build<Damager>("Spikes", d => d.damage = 25);
        // A hit at speed 8 costs nothing; one at 60 takes 50 from body part 0 and the same 50 from
        // the total.
        Send(frame, "OnCollisionEnter2D", Collide(rock, 8));
        Assert.Equal(100f, health.Value);
        Send(frame, "OnCollisionEnter2D", Collide(rock, 60));
        Assert.Equal(50f, health.ElementHealth[0].Value);
        Assert.Equal(50f, health.Value);
        Assert.Equal("body_0.1", body.CurrentSprite.name);
        // The smoke clone exists but is off at stage 1, because Race switched the smoke prefab
        // off.
        var smoke = car.transform.Find("smoke_03(Clone)").gameObject;
        Assert.False(smoke.activeSelf);
        // The spikes' collision names the car's frame as the other side: 25 damage leaves 25,
        // moves the body to stage 2 and turns the smoke on.
        Send(spikes, "OnCollisionEnter2D", RaceRig.Hit(frame.gameObject, 1));
        Assert.Equal(25f, health.Value);
        Assert.Equal("body_0.2", body.CurrentSprite.name);
        Assert.True(smoke.activeSelf);

        // Rams: the enemy loses the car's speed (ram damage 10 / 10) shared over its parts; a ram
        // that kills is counted.
        var enemy = race.carTransforms[1].GetComponent<Car2DAIController>();
        var enemyFrame = enemy.GetComponentInChildren<PolygonCollider2D>().gameObject;
        float enemyHealth = enemy.HealthModule.Value;
        int rams = ProgressManager.instance.game.statistics.killsByRam;
        // At speed 30 the rival loses 30 while the player's health stays at 25.
        car.GetComponent<Rigidbody2D>().velocity = new Vector2(30, 0);
        Send(frame, "OnCollisionEnter2D", RaceRig.Hit(enemyFrame, 5));
        Assert.Equal(enemyHealth - 30, enemy.HealthModule.Value, 3);
        Assert.Equal(25f, health.Value);
        // A speed equal to the rival's remaining health kills it, counted as a ram kill and taken
        // off the track.
        car.GetComponent<Rigidbody2D>().velocity = new Vector2(enemyHealth, 0);
        Send(frame, "OnCollisionEnter2D", RaceRig.Hit(enemyFrame, 5));
        Assert.Equal(rams + 1, ProgressManager.instance.game.statistics.killsByRam);
        Assert.Equal(1, race.enemiesRammed);
        Assert.False(enemy.gameObject.activeSelf);

        // Death: the car blows up and the revive window opens with its countdown.
        var revive = InterfaceModel.instance.view.ReviveForUi;
        // Another 25 from the spikes leaves 0: the car is switched off and a skull is placed where
        // it was.
        Send(spikes, "OnCollisionEnter2D", RaceRig.Hit(frame.gameObject, 1));
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(0f, health.Value);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Skull(Clone)" && t.position == car.transform.position);
        Assert.True(revive.Window.activeSelf);
        EngineHost.RunSeconds(1f);
        // After one second the countdown text begins with 00:03: and the game is still in the Race
        // state.
        Assert.StartsWith("00:03:", revive.Text_timer.text);
        Assert.Equal(GameManager.gameState.Race, GameManager.instance.currentState);

        // No video to watch: the race ends as on Close.
        revive._video.onClick.Invoke();
        Assert.False(revive.Window.activeSelf);
        Assert.Equal(GameManager.gameState.Finish, GameManager.instance.currentState);
        // The dead car is taken out of carTransforms.
        Assert.DoesNotContain(car.transform, race.carTransforms);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AFullTurnInTheAirCountsAFlipWithItsNitro()
    {
        var race = Race();
        RaceRig.RunToStart();
        var car = race.carController;
        // Nitro starts empty so each flip's reward can be read as it is.
        car.TurboModule.barrel.Value = 0;
        int done = ProgressManager.instance.game.statistics.flipsDone;
        var wheel = car.GetComponentInChildren<WheelComponent>();
        var ground = Hit("Ground");

        // Landing in between starts the count again.
        Turn(car, -300);
        Send(wheel, "OnCollisionEnter2D", Collide(ground, 1));
        Turn(car, -300);
        Assert.Equal(0, race.flipsCount);
        // 90 more makes 390 since the landing, a full forward turn: one flip, 30 nitro, a Flip
        // message and one more flipsDone.
        Turn(car, -90);
        Assert.Equal(1, race.flipsCount);
        Assert.Equal(30f, car.TurboModule.barrel.Value, 3);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Flip");
        Assert.Equal(done + 1, ProgressManager.instance.game.statistics.flipsDone);

        // A backward flip gives less nitro.
        Send(wheel, "OnCollisionStay2D", Collide(ground, 0));
        // +360 is counter-clockwise, a backward flip: only 20 more nitro, 30 becomes 50.
        Turn(car, 360);
        Assert.Equal(2, race.flipsCount);
        Assert.Equal(50f, car.TurboModule.barrel.Value, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AKilledEnemyIsCountedWreckedAndTakenOutOfTheStandings()
    {
        var race = Race(1, 3);
        RaceRig.RunToStart();
        var enemy = race.carTransforms[1].GetComponent<Car2DAIController>();
        var wheels = enemy.WheelsRigitbodies();
        var pilot = enemy.Player();
        var camera = Camera.main.transform;
        int total = ProgressManager.instance.game.statistics.totalKills;
        // The player is second before the kill and first one frame after it.
        Assert.Equal(2, race.position);
        var spot = enemy.transform.position;
        var before = camera.position;

        // A ground hit at speed 1000 on Body0 kills the rival and shakes the camera.
        Send(enemy.transform.Find("Body0"), "OnCollisionEnter2D", Collide(Hit("Ground"), 1000));
        Assert.NotEqual(before, camera.position);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(1, race.enemiesKilled);
        Assert.Equal(total + 1, ProgressManager.instance.game.statistics.totalKills);
        // The mission label reads kills over the level's target.
        Assert.Equal("1/" + (int)race.levelData.target, InterfaceModel.instance.view.MissionProgressLabel.text);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Kill");
        Assert.DoesNotContain(enemy.transform, race.carTransforms);
        // The explosion and the skull appear at the rival's last position.
        foreach (var effect in new[] { "CarExplodion(Clone)", "Skull(Clone)" })
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == effect && t.position == spot);
        // Each wheel is detached, left active and given an ObjectActor with health 5.
        Assert.All(wheels, w => Assert.True(w.transform.parent == null && w.gameObject.activeSelf && w.GetComponent<ObjectActor>().Health == 5));
        // The pilot is detached and has a Rigidbody2D of its own.
        Assert.True(pilot.gameObject.activeSelf && pilot.parent == null && pilot.GetComponent<Rigidbody2D>() != null);
        EngineHost.Frame();
        Assert.Equal(1, race.position);
        // The pilot is switched off within 4.1 s.
        EngineHost.RunSeconds(4.1f);
        Assert.False(pilot.gameObject.activeSelf);

        // A boss (level 9's type-3 car) is counted through OnBossKilled with its own message. On
        // this level AIMove wakes a parked car once the camera is well past it.
        race = Race(1, 9);
        RaceRig.RunToStart();
        var boss = race.carTransforms[1].GetComponent<Car2DAIController>();
        Assert.True(boss.isBoss);
        // The boss is set 100 behind the camera and high up; one frame later it is active again.
        boss.transform.position = new Vector3(Camera.main.transform.position.x - 100, 100);
        EngineHost.Frame();
        Assert.True(boss.gameObject.activeSelf);
        Send(boss.transform.Find("Body0"), "OnCollisionEnter2D", Collide(Hit("Ground"), 1000));
        Assert.False(boss.gameObject.activeSelf);
        Assert.Equal(1, race.enemiesKilled);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == " Boss killed");
        Assert.DoesNotContain(boss.transform, race.carTransforms);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PoolAnimatesEffectsThrowsDebrisAndCastsShadows()
    {
        // A bare scene with prefabs registered by hand: an explosion with a 1 s non-looping
        // particle system and two sprite scraps.
        Fresh();
        Particles(Prefab("CarExplodion", () => Go("CarExplodion", null, typeof(DeactivateParticle))), 1f);
        Prefab("world1_scrap_brick", () => Go("world1_scrap_brick", null, typeof(tk2dSprite)));
        Prefab("dirt_01", () => Go("dirt_01", null, typeof(tk2dSprite)));
        var pool = Build<Pool>("Pool");

        // Animate comes first here, before anything has looked the pool up.
        var boom = Pool.Animate(Pool.Explosion.exp1, new Vector3(5, 2));
        Assert.True(boom.activeSelf);
        Assert.Same(pool.transform, boom.transform.parent);
        Assert.True(boom.transform.position == new Vector3(5, 2));
        // Still alive at 0.6 s and off by 1.6 s, after its 1 s of particles.
        EngineHost.RunSeconds(0.6f);
        Assert.True(boom.activeSelf);
        EngineHost.RunSeconds(1f);
        Assert.False(boom.activeSelf);
        var car = new GameObject("Car").transform;
        // The finished effect is reused for the next request and parented to the given Transform.
        Assert.Same(boom, Pool.Animate(Pool.Explosion.exp1, car));
        Assert.Same(car, boom.transform.parent);

        // Debris flies up, falls and goes back to the pool at the end of its life.
        var brick = Pool.Scrap(Pool.Scraps.w1_brick, Vector2.zero, 90, 5, 1f, true, 1f);
        EngineHost.RunSeconds(0.5f);
        float top = brick.transform.position.y;
        Assert.True(top > 1f);
        EngineHost.RunSeconds(0.4f);
        Assert.True(brick.activeSelf && brick.transform.position.y < top);
        EngineHost.RunSeconds(0.2f);
        Assert.False(brick.activeSelf);
        // The next request for the same scrap returns the same brick.
        Assert.Same(brick, Pool.Scrap(Pool.Scraps.w1_brick, Vector2.zero, 0, 1, 1f));

        // Dirt takes the pack's tint, then fades and grows.
        ProgressManager.instance.levels.active_pack = 2;
        Pool.ScrapDirt(Pool.Scraps.w2_box1, Vector2.zero, 90, 1, 1f);
        var dirt = pool.GetComponentsInChildren<tk2dSprite>().Single(s => s.name.StartsWith("dirt_01"));
        Assert.Equal(130f / 255f, dirt.color.r, 3);
        EngineHost.RunSeconds(0.5f);
        Assert.True(dirt.color.a < 1f && dirt.scale.x > 2.5f);
        // The active pack is set back to 1.
        ProgressManager.instance.levels.active_pack = 1;

        // Shadows: one per object on the ground below it, smaller the higher it is, none out of reach.
        var ground = Hit("Ground");
        // Raycast stub: it answers with the point straight below at y 0 only for the ground's
        // layer mask and only when the start height is within reach, otherwise with no hit.
        Physics2D.RaycastAnswer = (from, dir, reach, mask) => mask == 1 << ground.gameObject.layer && from.y <= reach
            ? new RaycastHit2D { point = new Vector2(from.x, 0), collider = ground } : default;
        // Height and size limits are set before the shadows start.
        ShadowPool.DisableHighObjects(10f);
        ShadowPool.DisableSizeLess(0.05f);
        ShadowPool.StartShadows();
        var coin = Build<Shadow>("Coin", s => { s.size = 1; s.transform.position = new Vector3(3, 5); });
        var later = Build<Shadow>("Later");
        EngineHost.Frame();
        Assert.True(coin.shadow.gameObject.activeSelf);
        Assert.True(coin.shadow.position == new Vector3(3, 0));
        // A size-1 object 5 above the ground gets a shadow scaled 0.5.
        Assert.Equal(0.5f, coin.shadow.localScale.x, 3);
        // Asking again for the same transform returns the existing shadow.
        Assert.Same(coin.shadow, ShadowPool.instance.CastShadow(coin.transform, 1));
        // With size 0 no shadow is made; it appears once the size is raised to 2.
        Assert.Null(later.shadow);
        later.size = 2;
        EngineHost.Frames(2);
        Assert.NotNull(later.shadow);
        // At y 12, higher than the limit of 10, the shadow is switched off.
        coin.transform.position = new Vector3(3, 12);
        EngineHost.Frame();
        Assert.False(coin.shadow.gameObject.activeSelf);
        Object.Destroy(coin.gameObject);
        EngineHost.Frames(2);
        // Destroying the owner also destroys its shadow; Unity's == reports a destroyed object as
        // null.
        Assert.True(coin.shadow == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LevelHazardsHurtTheCarAndBreakOnItsContacts()
    {
        var race = Race();
        RaceRig.RunToStart();
        var car = race.carController;
        var frame = car.transform.Find("Body0").gameObject;
        // A collider tagged CarEnemy stands for a car that is not the player's.
        var other = Hit("Car", "CarEnemy").gameObject;
        var health = car.HealthModule;

        // Damager: every touch of the car costs its damage.
        var saw = Build<Damager>("Saw", d => d.damage = 7);
        // Only the player's frame costs the saw's damage: 100 − 7 = 93.
        Send(saw, "OnCollisionEnter2D", RaceRig.Hit(other, 5));
        Send(saw, "OnCollisionEnter2D", RaceRig.Hit(frame, 5));
        Assert.Equal(93f, health.Value);

        // SpikeTrigger raises its spike; it hurts only while rising, then drops and can rise again.
        var spike = Build<SpikeController>("Spike", c => { c.slider = c.gameObject.AddComponent<SliderJoint2D>(); c.slider.limits = new JointTranslationLimits2D { min = 2, max = 0 }; c.SoundType = SpikeController.enSound.game_gate; });
        var zone = Build<SpikeTrigger>("SpikeZone", t => t.spike = spike);
        // The other car entering the zone leaves the motor at 0; the player's frame sets it to
        // −100 and plays game_gate.
        Send(zone, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
        Assert.Equal(0f, spike.slider.motor.motorSpeed);
        Send(zone, "OnTriggerEnter2D", frame.GetComponent<Collider2D>());
        Assert.Equal(-100f, spike.slider.motor.motorSpeed);
        Assert.True(Audio.IsSoundPlaying("game_gate"));
        // At y 1, while rising, a contact costs 10 (93 to 83) and reverses the motor to +100.
        spike.transform.localPosition = new Vector3(0, 1);
        EngineHost.Frame();
        Send(spike, "OnCollisionEnter2D", RaceRig.Hit(frame, 5));
        Assert.Equal(83f, health.Value);
        Assert.Equal(100f, spike.slider.motor.motorSpeed);
        // While the spike drops, neither a contact nor the zone changes health or motor.
        Send(spike, "OnCollisionEnter2D", RaceRig.Hit(frame, 5));
        Send(zone, "OnTriggerEnter2D", frame.GetComponent<Collider2D>());
        Assert.Equal(83f, health.Value);
        Assert.Equal(100f, spike.slider.motor.motorSpeed);
        // Back at 0, the zone raises it again.
        spike.transform.localPosition = Vector3.zero;
        EngineHost.Frame();
        Send(zone, "OnTriggerEnter2D", frame.GetComponent<Collider2D>());
        Assert.Equal(-100f, spike.slider.motor.motorSpeed);
        // At y 2 it reverses down by itself.
        spike.transform.localPosition = new Vector3(0, 2);
        EngineHost.Frame();
        Assert.Equal(100f, spike.slider.motor.motorSpeed);

        // ObjectActor: hard hits wear it down; broken by the player it counts as an obstacle.
        var crate = Build<ObjectActor>("Crate", a => { a.Health = 2; a.scrap = Pool.Scraps.w1_brick; a.explosion = Pool.Explosion.expl1; a.sound = "crash_box"; a.transform.position = new Vector3(8, 1); });
        // With health 2, a player hit at speed 3 and another car's hit at 10 leave the crate
        // standing; a player hit at 10 breaks it.
        Send(crate, "OnCollisionEnter2D", RaceRig.Hit(frame, 3));
        Send(crate, "OnCollisionEnter2D", RaceRig.Hit(other, 10));
        Assert.True(crate.gameObject.activeSelf);
        Send(crate, "OnCollisionEnter2D", RaceRig.Hit(frame, 10));
        Assert.False(crate.gameObject.activeSelf);
        Assert.Equal(1, race.obstaclesCrashed);
        Assert.True(Audio.IsSoundPlaying("crash_box"));
        var pool = Object.FindObjectOfType<Pool>().transform;
        // Breaking it put four brick scraps in the pool and placed Explosion_01 at the crate.
        Assert.Equal(4, pool.GetComponentsInChildren<Transform>().Count(t => t.name == "world1_scrap_brick(Clone)"));
        Assert.Contains(pool.GetComponentsInChildren<Transform>(), t => t.name == "Explosion_01(Clone)" && t.position == crate.transform.position);

        // CarDestroy: a fast enough player hit swaps the prop to its broken sprite, once.
        var barrel = Build<CarDestroy>("Barrel", d =>
        {
            d.gameObject.AddComponent<tk2dSprite>().SetSprite("barrel_0");
            d.gameObject.AddComponent<BoxCollider2D>();
            d.gameObject.AddComponent<ObjectActor>().explosion = Pool.Explosion.expl2;
        });
        EngineHost.Frame();
        // Speed 3 from the player and 30 from another car do nothing; speed 8 from the player
        // swaps to barrel_1, disables the collider and plays Explosion_02.
        Send(barrel, "OnCollisionEnter2D", RaceRig.Hit(frame, 3));
        Send(barrel, "OnCollisionEnter2D", RaceRig.Hit(other, 30));
        Assert.Equal("barrel_0", barrel.GetComponent<tk2dSprite>().CurrentSprite.name);
        Send(barrel, "OnCollisionEnter2D", RaceRig.Hit(frame, 8));
        Assert.Equal("barrel_1", barrel.GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.False(barrel.GetComponent<Collider2D>().enabled);
        Assert.Contains(pool.GetComponentsInChildren<Transform>(), t => t.name == "Explosion_02(Clone)");

        // VulcanoBang erupts beside its parent on any car; DestroyIfCar and AwakePhysIfCar answer the player's car.
        var volcano = Build<VulcanoBang>("Crater", v => v.transform.parent = new GameObject("Volcano") { transform = { position = new Vector3(20, 0) } }.transform);
        // A hit by another car erupts one unit right of the parent at x 20.
        Send(volcano, "OnCollisionEnter2D", RaceRig.Hit(other, 1));
        Assert.Contains(pool.GetComponentsInChildren<Transform>(), t => t.name == "GroundExplosion(Clone)" && t.position == new Vector3(21, 0));
        var glass = Build<DestroyIfCar>("Glass");
        var rocks = new[] { Body("Rock1"), Body("Rock2") };
        foreach (var r in rocks) r.isKinematic = true;
        var shelf = Build<AwakePhysIfCar>("Shelf", a => a.KinematicObjects.AddRange(rocks));
        // Another car leaves the glass, the shelf and the rocks as they were.
        foreach (Component c in new Component[] { glass, shelf }) Send(c, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
        EngineHost.Frame();
        Assert.True(glass != null && shelf.gameObject.activeSelf && rocks[0].isKinematic);
        // The player's frame destroys the glass, hides the shelf and makes both rocks dynamic.
        foreach (Component c in new Component[] { glass, shelf }) Send(c, "OnTriggerEnter2D", frame.GetComponent<Collider2D>());
        EngineHost.Frame();
        Assert.True(glass == null);
        Assert.False(shelf.gameObject.activeSelf);
        Assert.All(rocks, r => Assert.False(r.isKinematic));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EffectsEndThemselves()
    {
        Fresh();
        // CFX_AutoDestructShuriken: gone once its particles (children too) are over, or only switched off.
        var burst = Build<CFX_AutoDestructShuriken>("Burst", b => Particles(b.gameObject, 1f));
        var spark = Build<CFX_AutoDestructShuriken>("Spark", b => { Particles(b.gameObject, 0.2f); b.OnlyDeactivate = true; });
        Particles(new GameObject("Trail") { transform = { parent = burst.transform } }, 2f);
        // At 1.6 s the child still plays so the burst lives; by 2.6 s it is destroyed while the
        // spark is only off.
        EngineHost.RunSeconds(1.6f);
        Assert.True(burst != null && burst.gameObject.activeSelf);
        Assert.False(spark.gameObject.activeSelf);
        EngineHost.RunSeconds(1f);
        Assert.True(burst == null);
        Assert.True(spark != null);

        // CFX_AutodestructWhenNoChildren waits for its last child.
        var group = Build<CFX_AutodestructWhenNoChildren>("Group");
        var child = new GameObject("Child");
        child.transform.parent = group.transform;
        // The group survives while it has a child and destroys itself within two frames after the
        // child goes.
        EngineHost.Frames(2);
        Assert.True(group != null);
        Object.Destroy(child);
        EngineHost.Frames(2);
        Assert.True(group == null);

        // BoostParticle fades its sprites in and out, drifts them, and ends when none is left on.
        var glow = Build<BoostParticle>("Glow", b =>
        {
            b.Effect_1.Add(Go("Flash", b.transform).AddComponent<tk2dSprite>());
            b.Effect_3_1.Add(Go("Rise", b.transform).AddComponent<tk2dSprite>());
        });
        var rise = glow.Effect_3_1[0];
        // After 10 frames the rising sprite is over half visible and above y 1; after 30 more the
        // sprite and its object are off.
        EngineHost.Frames(10);
        Assert.True(rise.color.a > 0.5f && rise.transform.position.y > 1f);
        EngineHost.Frames(30);
        Assert.False(rise.gameObject.activeSelf);
        Assert.False(glow.gameObject.activeSelf);
        // Reactivating the object restarts the effect with the sprite back near its start.
        glow.gameObject.SetActive(true);
        Assert.True(rise.gameObject.activeSelf && rise.transform.localPosition.y < 0.2f);

        // DisableOnInvisible: off once none of its renderers is seen.
        var wreck = Build<DisableOnInvisible>("Wreck", d => Go("Part", d.transform).AddComponent<MeshRenderer>());
        var part = wreck.GetComponentInChildren<MeshRenderer>();
        // Eight frames with its renderer seen keep it on; once isVisible is false it goes off
        // within four frames.
        EngineHost.Frames(8);
        Assert.True(wreck.gameObject.activeSelf);
        part.isVisible = false;
        EngineHost.Frames(4);
        Assert.False(wreck.gameObject.activeSelf);

        // CFX_AutoRotate spins its effect by rotation degrees a second.
        var spin = Build<CFX_AutoRotate>("Spin", r => r.rotation = new Vector3(0, 0, 90));
        // 90 degrees a second for 0.5 s is 45, inside 44 to 48.
        EngineHost.RunSeconds(0.5f);
        Assert.InRange(spin.transform.eulerAngles.z, 44f, 48f);

        // DeactivateParticle gives up after 3 s even on a looping system.
        var smoke = Build<DeactivateParticle>("Smoke");
        // Still on at 2.9 s, off by 3.1 s.
        EngineHost.RunSeconds(2.9f);
        Assert.True(smoke.gameObject.activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.False(smoke.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MovingPartsTurnSwingAndGrowAsTheirMessagesSay()
    {
        Fresh();
        // CircleRotator: only a wheel turns the body, once, by Tilt at Speed degrees a second.
        var gate = Build<CircleRotator>("Gate", r => { r.Body = Body("GateBody"); r.StartSound = CircleRotator.enSound.col_metal; });
        var turnstile = Build<CircleRotatorPlayer>("Turnstile", r => { r.Body = Body("TurnstileBody"); r.Tilt = -90; });
        // A collider on the Car layer does not turn the gate.
        Send(gate, "OnTriggerEnter2D", Hit("Car"));
        EngineHost.Frames(3);
        Assert.Equal(0f, gate.Body.rotation);
        // A wheel starts the gate and the CarMainChild tag starts the turnstile; col_metal plays.
        Send(gate, "OnTriggerEnter2D", Hit("Wheel"));
        Send(turnstile, "OnTriggerEnter2D", Hit("Car", "CarMainChild"));
        Assert.True(Audio.IsSoundPlaying("col_metal"));
        EngineHost.RunSeconds(4.5f);
        // Second contacts after 4.5 s; the turnstile ends near 270, which is −90 taken modulo 360.
        Send(gate, "OnTriggerEnter2D", Hit("Wheel"));
        Send(turnstile, "OnTriggerEnter2D", Hit("Car", "CarMain"));
        EngineHost.RunSeconds(1f);
        Assert.InRange(gate.Body.rotation, 119.5f, 121f);
        Assert.InRange(turnstile.Body.rotation, 269f, 270.5f);

        // StepRotator: the main car standing on it turns it by dx over rotateTime; Once turns it once.
        var step = Build<StepRotator>("Step", r => { r.target = Body("StepBody"); r.Once = true; });
        // With Once set, a second stay after the first turn has ended adds nothing: 90 in total.
        Send(step, "OnTriggerStay2D", Hit("MainCar"));
        EngineHost.RunSeconds(2.1f);
        Send(step, "OnTriggerStay2D", Hit("MainCar"));
        EngineHost.RunSeconds(1f);
        Assert.InRange(step.target.rotation, 90f, 91f);

        // Rotator swings its hinge between startAngle - dx and startAngle + dx.
        var pendulum = Build<Rotator>("Pendulum", r => { r.transform.eulerAngles = new Vector3(0, 0, 180); r.gameObject.AddComponent<HingeJoint2D>(); });
        var hinge = pendulum.GetComponent<HingeJoint2D>();
        var low = Build<Rotator>("LowPendulum", r => { r.transform.eulerAngles = new Vector3(0, 0, 10); r.gameObject.AddComponent<HingeJoint2D>(); });
        // At its start angle of 180 the hinge motor runs at +20.
        EngineHost.Frame();
        Assert.Equal(20f, hinge.motor.motorSpeed);
        // Down to 140 the pendulum reverses to −20; the low one, started at 10, reaches 335, that
        // is −25, and reverses too.
        low.transform.eulerAngles = new Vector3(0, 0, 335);
        pendulum.transform.eulerAngles = new Vector3(0, 0, 140);
        EngineHost.Frame();
        Assert.Equal(-20f, hinge.motor.motorSpeed);
        Assert.Equal(-20f, low.GetComponent<HingeJoint2D>().motor.motorSpeed);
        // Back up to 215 it swings to +20 again.
        pendulum.transform.eulerAngles = new Vector3(0, 0, 215);
        EngineHost.Frame();
        Assert.Equal(20f, hinge.motor.motorSpeed);

        // Reverser flips gravity every time + 1 frames.
        var reverser = Build<Reverser>("Reverser", r => { r.time = 2; r.rb2d = Body("Floater"); });
        // With time 2, gravity flips after 3 frames and back after 3 more.
        EngineHost.Frames(3);
        Assert.Equal(-1f, reverser.rb2d.gravityScale);
        EngineHost.Frames(3);
        Assert.Equal(1f, reverser.rb2d.gravityScale);

        // Pumper pushes its own new body left at start and again on every wheel.
        var pumper = Build<Pumper>("Pumper", p => p.speed = 100);
        // After the start push, a Car layer collider adds nothing; the body ends at −4 on x.
        EngineHost.Frame();
        Send(pumper, "OnTriggerEnter2D", Hit("Wheels"));
        Send(pumper, "OnTriggerEnter2D", Hit("Car"));
        Assert.Equal(-4f, pumper.rb2d.velocity.x, 3);

        // MagicCircle and RockingTransform each start a pass once the last one ended, the rocking's
        // direction flipping every frame.
        var rocking = Build<RockingTransform>("Rocking", r => r.Body = Body("RockingBody"));
        var magic = Build<MagicCircle>("Magic", m => m.Target = new GameObject("Circle").transform);
        // After one frame the rocking body is near 0.6 and the circle near 178.5; after the second
        // the rocking is back near 0 and the circle at 180 − 2 × 0.02 × 75 = 177.
        EngineHost.Frame();
        Assert.InRange(rocking.Body.rotation, 0.5f, 0.7f);
        Assert.InRange(magic.Target.localEulerAngles.z, 178f, 179f);
        EngineHost.Frame();
        Assert.InRange(Mathf.DeltaAngle(0f, rocking.Body.rotation), -0.01f, 0.01f);
        Assert.Equal(180f - 2 * 0.02f * 75, magic.Target.localEulerAngles.z, 3);

        // TransformChanging moves its target by FinishPos, Appear grows it by 0.2 a frame for _Time
        // frames, Appear1 scales it to its finish; all only for a layer in CollideLayers.
        var door = Build<TransformChanging>("Door", t => { t.Target = new GameObject("DoorLeaf").transform; t.FinishPos = new Vector3(0, 5); t._Time = 1; t.CollideLayers = 1 << 9; t.DisableLayer = true; });
        var grow = Build<Appear>("Grow", a => { a.Target = new GameObject("Bush").transform; a._Time = 5; a.CollideLayers = 1 << 9; });
        var scale = Build<Appear1>("Scale", a => { a.Target = new GameObject("Rock").transform; a.Target.position = new Vector3(0, 4); a.FinishPos = new Vector3(3, 3, 1); a._Time = 0.5f; a.CollideLayers = 1 << 9; });
        EngineHost.Frame();
        // The Ground layer is not in CollideLayers, so nothing moves or grows.
        foreach (Component c in new Component[] { door, grow, scale }) Send(c, "OnTriggerEnter2D", Hit("Ground"));
        EngineHost.Frames(3);
        Assert.Equal(Vector3.zero, door.Target.position);
        Assert.Equal(Vector3.one, grow.Target.localScale);
        // A collider on the Car layer matches 1 << 9 and starts all three; DisableLayer moves the
        // door leaf to NonCollision at once.
        foreach (Component c in new Component[] { door, grow, scale }) Send(c, "OnTriggerEnter2D", Hit("Car"));
        Assert.Equal(LayerMask.NameToLayer("NonCollision"), door.Target.gameObject.layer);
        EngineHost.RunSeconds(1.1f);
        Assert.True(door.Target.position == new Vector3(0, 5));
        // Five frames of 0.2 on scale 1 give 2.
        Assert.True(grow.Target.localScale == new Vector3(2, 2, 1));
        Assert.True(scale.Target.localScale == new Vector3(3, 3, 1));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CarsReleaseBodiesLightFiresSplashWaterAndKnockBirdsDown()
    {
        Fresh();
        var car = Hit("Car");
        var rival = Hit("EnemyCar");

        // Deblocker and Pusher lift their body for timer + 1 frames, then give it back its gravity.
        var lift = Build<Deblocker>("Lift", d => { d.timer = 3; d.gravity = 2; d.rb2d = Body("Platform"); d.Target = d.rb2d.transform; d.Target.gameObject.layer = 9; });
        var push = Build<Pusher>("Push", d => { d.timer = 1; d.gravity = 3; d.rb2d = Body("Block"); d.Target = d.rb2d.transform; });
        // Another car does not lift the platform.
        Send(lift, "OnTriggerEnter2D", rival);
        Assert.Equal(1f, lift.rb2d.gravityScale);
        // The car sets each body's gravity to minus its configured value.
        foreach (Component c in new Component[] { lift, push }) Send(c, "OnTriggerEnter2D", car);
        Assert.Equal(-2f, lift.rb2d.gravityScale);
        Assert.Equal(-3f, push.rb2d.gravityScale);
        // The pusher, timer 1, has gravity 3 back after 3 frames; the deblocker, timer 3, still
        // lifts after 3 and returns after the fourth, with its target's layer set to 0.
        EngineHost.Frames(3);
        Assert.Equal(-2f, lift.rb2d.gravityScale);
        Assert.Equal(3f, push.rb2d.gravityScale);
        EngineHost.Frame();
        Assert.Equal(2f, lift.rb2d.gravityScale);
        Assert.Equal(0, lift.Target.gameObject.layer);
        // A later contact lifts for as long again; with no body set, the pusher lifts its own.
        var own = Build<Pusher>("OwnPush", d => { d.timer = 1; d.gravity = 3; d.Target = d.transform; d.gameObject.AddComponent<Rigidbody2D>(); });
        // A later contact lifts both again; own has no body set and lifts its own Rigidbody2D.
        foreach (Component c in new Component[] { lift, push, own }) Send(c, "OnTriggerEnter2D", car);
        EngineHost.Frame();
        Assert.Equal(-2f, lift.rb2d.gravityScale);
        Assert.Equal(-3f, push.rb2d.gravityScale);
        Assert.Equal(-3f, own.GetComponent<Rigidbody2D>().gravityScale);

        // Deblocker_For_Car, Freezer and ElevatorObj hand their kinematic body to the physics.
        var drop = Build<Deblocker_For_Car>("Drop", d => { d.Body = Body("Log"); d.Body.isKinematic = true; d.DisableLayer = true; });
        var ice = Build<Freezer>("Ice", d => { d.Body = Body("Icicle"); d.Body.isKinematic = true; });
        var elevator = Build<ElevatorObj>("Elevator", d => { d.rb2d = Body("Cabin"); d.rb2d.isKinematic = true; });
        EngineHost.Frame();
        // Another car frees only the icicle; the log and the cabin wait for the car.
        foreach (Component c in new Component[] { drop, ice, elevator }) Send(c, "OnTriggerEnter2D", rival);
        Assert.True(drop.Body.isKinematic && elevator.rb2d.isKinematic);
        Assert.False(ice.Body.isKinematic);
        // The car frees the log and the cabin; DisableLayer puts the log on NonCollision.
        foreach (Component c in new Component[] { drop, elevator }) Send(c, "OnTriggerEnter2D", car);
        Assert.False(drop.Body.isKinematic || elevator.rb2d.isKinematic);
        Assert.Equal(LayerMask.NameToLayer("NonCollision"), drop.Body.gameObject.layer);

        // StartBurner lights its fire once for the first car.
        var fire = new GameObject("Fire");
        var sparks = new GameObject("Sparks");
        sparks.SetActive(false);
        var burner = Build<StartBurner>("Burner", b => { b.ParticleObj = fire; b.ParticlesObj.Add(sparks); });
        EngineHost.Frame();
        Assert.False(fire.activeSelf);
        // Another car does not light it; the first car turns on the fire and the sparks.
        Send(burner, "OnTriggerEnter2D", rival);
        Assert.False(fire.activeSelf);
        Send(burner, "OnTriggerEnter2D", car);
        Assert.True(fire.activeSelf && sparks.activeSelf);
        // With the fire switched off, a later contact does not light it again.
        fire.SetActive(false);
        Send(burner, "OnTriggerEnter2D", car);
        Assert.False(fire.activeSelf);

        // WaterDetector: a falling body splashes the water under it; the wave spreads and settles.
        var water = Build<Water>("Water", w => w.Width = 20);
        var detector = new GameObject("Detector").AddComponent<WaterDetector>();
        detector.transform.parent = water.transform;
        detector.transform.position = new Vector3(10, 0);
        var wheel = Body("Wheel");
        wheel.velocity = new Vector2(0, -5);
        var tyre = new GameObject("Tyre").AddComponent<CircleCollider2D>();
        tyre.transform.parent = wheel.transform;
        // The tyre is a child collider of a body falling at 5; a Default layer collider splashes
        // nothing.
        Send(detector, "OnTriggerEnter2D", tyre);
        Send(detector, "OnTriggerEnter2D", Hit("Default"));
        EngineHost.Frame();
        // After one frame node 20 sits at −0.048 and node 10 is still flat.
        Assert.Equal(-0.05f * 0.96f, water.heights[20], 4);
        Assert.Equal(0f, water.heights[10]);
        EngineHost.Frames(60);
        // The wave reaches node 10 within 60 frames and every node settles within 0.001 after 2000
        // more.
        Assert.True(water.heights[10] != 0f);
        EngineHost.Frames(2000);
        Assert.InRange(water.heights.Max(h => Mathf.Abs(h)), 0f, 0.001f);

        // BirdScript flies while seen, falls when hit and is gone after FallTime; ResetCollider
        // goes off on the ground.
        var bird = Build<BirdScript>("Bird", b =>
        {
            b.gameObject.AddComponent<CircleCollider2D>();
            b.Speed = new Vector3(0.1f, 0, 0);
            b.FallSpeed = new Vector3(0, -0.2f, 0);
            b.FallTime = 0.5f;
            b.Sound = new AudioClip { name = "bird" };
        });
        EngineHost.Frame();
        // The collider stays off until OnBecameVisible, then is on.
        Assert.False(bird.GetComponent<Collider2D>().enabled);
        Send(bird, "OnBecameVisible");
        EngineHost.Frames(10);
        Assert.True(bird.GetComponent<Collider2D>().enabled);
        Assert.Equal(1.1f, bird.transform.position.x, 3);
        // Hit by the car the bird sounds, then falls 0.2 a frame, below −1.5 after 10 frames,
        // tilting as it goes.
        Send(bird, "OnTriggerEnter2D", car);
        Assert.True(Audio.IsSoundPlaying("bird"));
        EngineHost.Frames(10);
        Assert.True(bird.transform.position.y < -1.5f && bird.transform.eulerAngles.z != 0);
        // Gone after its FallTime of 0.5 s.
        EngineHost.RunSeconds(0.5f);
        Assert.False(bird.gameObject.activeSelf);
        var wreck = Build<ResetCollider>("Wreck");
        // A car contact leaves the object on; a Ground contact switches it off.
        Send(wreck, "OnCollisionEnter2D", Collide(car, 3));
        Assert.True(wreck.gameObject.activeSelf);
        Send(wreck, "OnCollisionEnter2D", Collide(Hit("Ground"), 3));
        Assert.False(wreck.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SceneHelpersKeepObjectsInRangeAndUiPiecesDoTheirPart()
    {
        Fresh();
        // ObjectsActivator: tracked objects are on only within Range half screens of the camera.
        var cam = new GameObject("Camera").AddComponent<Camera>();
        var activator = ObjectsActivator.Create(cam.transform, 3);
        var near = Build<ObjectGroup>("Near", g => g.transform.position = new Vector3(10, 0));
        var far = Build<ObjectGroup>("Far", g => g.transform.position = new Vector3(100, 0));
        var hard = Build<ObjectGroup>("Hard", g => { g.transform.position = new Vector3(5, 0); g.gameObject.tag = "Objects_Hard"; });
        var decor = Build<tk2dSprite>("Decor", d => d.transform.position = new Vector3(70, 0));
        var wheel = Build<tk2dSprite>("WheelSprite", d => { d.transform.parent = Body("Cart").transform; d.transform.position = new Vector3(70, 0); });
        // Hard-tagged objects are removed first, then ObjectGroups and untagged sprites are
        // registered, and only then does activation start.
        activator.DeactivateObjectsWithTag("Objects_Hard");
        activator.SetObjects<ObjectGroup>();
        activator.SetUntaggedSprites();
        activator.StartActivation();
        EngineHost.Frame();
        // Camera at 0: the group at 10 is on, those at 100 and 70 are off, as is the hard one; the
        // sprite under a Rigidbody2D stays on at 70.
        Assert.True(near.gameObject.activeSelf && wheel.gameObject.activeSelf);
        Assert.False(far.gameObject.activeSelf || decor.gameObject.activeSelf || hard.gameObject.activeSelf);
        // Camera at 90: the far group and the decor come on and the group at 10 goes off.
        cam.transform.position = new Vector3(90, 0);
        EngineHost.Frame();
        Assert.True(far.gameObject.activeSelf && decor.gameObject.activeSelf && wheel.gameObject.activeSelf);
        Assert.False(near.gameObject.activeSelf);
        // After DestroyedTransform the far group is no longer tracked and stays on when the camera
        // returns to 0.
        activator.DestroyedTransform(far.transform);
        cam.transform.position = Vector3.zero;
        EngineHost.Frame();
        Assert.True(near.gameObject.activeSelf && far.gameObject.activeSelf);

        // EventGameObjectOff hides its object once the Easter event is over.
        var game = ProgressManager.instance.game;
        var ended = Build<EventGameObjectOff>("EasterOver");
        // With the event's end time already past, the object hides as soon as it is built.
        Assert.False(ended.gameObject.activeSelf);
        // With the end two days away, the referenced object stays shown.
        game.EsterEndTime = DateTime.UtcNow.AddDays(2);
        var offer = new GameObject("EasterOffer");
        var running = Build<EventGameObjectOff>("EasterButton", e => e.off = offer);
        Assert.True(offer.activeSelf);
        // Toggling enabled makes it check again: the end has passed, so the offer hides.
        game.EsterEndTime = DateTime.UtcNow.AddSeconds(-1);
        running.enabled = false;
        running.enabled = true;
        Assert.False(offer.activeSelf);
        game.EsterEndTime = new DateTime(2019, 1, 14);

        // ImageSpriteAnimation plays FrameRate sprites a second, holding while paused unless told not to.
        var frames = Enumerable.Range(0, 3).Select(i => new Sprite { name = "frame" + i }).ToList();
        var anim = Build<ImageSpriteAnimation>("Anim", a => { a.FrameRate = 10; a.loop = true; a.Sprites.AddRange(frames); });
        var image = anim.GetComponent<Image>();
        // The expected sprite from real time: 10 a second, cycling through 3.
        Func<Sprite> due = () => frames[(int)(Time.realtimeSinceStartup * 10) % 3];
        EngineHost.Frames(6);
        Assert.Same(due(), image.overrideSprite);
        var held = image.overrideSprite;
        // At timeScale 0 the shown sprite is held while real time moves on.
        Time.timeScale = 0;
        EngineHost.Frames(5);
        Assert.Same(held, image.overrideSprite);
        Assert.NotSame(held, due());
        // With IgnoreTimeScale it follows real time again despite the pause.
        anim.IgnoreTimeScale = true;
        EngineHost.Frame();
        Assert.Same(due(), image.overrideSprite);
        Time.timeScale = 1;
        // Without loop it plays up to its last sprite and holds it.
        var once = Build<ImageSpriteAnimation>("Once", a => { a.FrameRate = 10; a.Sprites.AddRange(frames); }).GetComponent<Image>();
        // Without loop, 20 frames end on the last sprite, which stays after 5 more.
        EngineHost.Frames(20);
        Assert.Same(frames[2], once.overrideSprite);
        EngineHost.Frames(5);
        Assert.Same(frames[2], once.overrideSprite);

        // OffObjAfterAnim plays the state, then hides its object; PushBtn clicks; SetSortingLayer and
        // PositionRecovery keep their object's layer, turn and place.
        var panel = new GameObject("Panel");
        var closer = Build<OffObjAfterAnim>("Closer", o => { o.anim = o.gameObject.AddComponent<Animator>(); o.G_O = panel; });
        // Deativator plays Hide at once; the panel goes off on the next frame.
        closer.Deativator("Hide");
        Assert.True(closer.anim.GetCurrentAnimatorStateInfo(0).IsName("Hide") && panel.activeSelf);
        EngineHost.Frame();
        Assert.False(panel.activeSelf);
        // Audio is stopped first so btn_push can only come from this click.
        Audio.Stop();
        Build<PushBtn>("Push").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.True(Audio.IsSoundPlaying("btn_push"));
        var holder = new GameObject("Holder");
        holder.transform.eulerAngles = new Vector3(0, 0, 30);
        var flame = Build<SetSortingLayer>("Flame", f => { f.gameObject.AddComponent<MeshRenderer>(); f.SortingLayer = "Decor_Near"; f.transform.parent = holder.transform; });
        var anchor = new GameObject("Anchor").transform;
        anchor.localPosition = new Vector3(1, 2);
        var follower = Build<PositionRecovery>("Follower", p => p.Obj = anchor);
        EngineHost.Frame();
        // The flame gets Decor_Near with sorting order 10 and this local rotation under the holder
        // turned 30 degrees.
        Assert.Equal("Decor_Near", flame.GetComponent<Renderer>().sortingLayerName);
        Assert.Equal(10, flame.GetComponent<Renderer>().sortingOrder);
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(-120, -90, 0), flame.transform.localRotation), 0f, 0.1f);
        // The follower copies the anchor's local position.
        Assert.True(follower.transform.localPosition == new Vector3(1, 2));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheNemesisButtonWaitsForTheMapThenOpensItsBriefing()
    {
        Fresh();
        // Level 1 of pack 5 is opened in the progress data.
        ProgressManager.instance.levels.Pack(5).Level(1).isOpen = true;
        var offer = new GameObject("NemesisOffer");
        var go = Btn("Go", offer.transform);
        var nemesis = Build<FORNEMEZIS>("Nemesis", f => { f.POEHALI = go; f.Parent = offer; });
        // Without a level map, the click changes nothing.
        go.onClick.Invoke();
        Assert.True(offer.activeSelf);

        var map = MapRig.LevelMap();
        // With the map, the click hides the offer, selects pack 5 level 1 as a tournament with car
        // 4 and shows the to-do window with its garage button.
        go.onClick.Invoke();
        Assert.False(offer.activeSelf);
        Assert.Equal(5, ProgressManager.instance.levels.active_pack);
        Assert.Equal(1, ProgressManager.instance.levels.active_level);
        Assert.True(ProgressManager.instance.levels.isTurnire);
        Assert.Equal(4, ProgressManager.instance.game.activeCar);
        Assert.True(map.win.ToDoAnimator.gameObject.activeSelf && map.win.btnToDoGarage.gameObject.activeSelf);
        // Once the component is disabled, the click no longer hides the offer.
        nemesis.enabled = false;
        offer.SetActive(true);
        go.onClick.Invoke();
        Assert.True(offer.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---- helpers ----

    // The car turning in the air, 30 degrees a frame (negative: clockwise, a forward flip).
    static void Turn(Car2DController car, float degrees)
    {
        // Turns in pieces of 30 with the last one trimmed, one frame each: −300 is ten frames of
        // −30; 45 would be 30 then 15.
        for (float left = degrees; Mathf.Abs(left) > 0.01f; left -= Mathf.Sign(degrees) * 30)
        {
            car.transform.Rotate(0, 0, Mathf.Sign(degrees) * Mathf.Min(30, Mathf.Abs(left)));
            EngineHost.Frame();
        }
    }

    // RaceRig's race; the car's smoke starts off, as in its prefab.
    static RaceManager Race(int pack = 1, int level = 2)
    {
        var race = RaceRig.Build(pack, level);
        // The loaded prefab itself is switched off, so clones made from it after this start off
        // too.
        Resources.Load<GameObject>("smoke_03").SetActive(false);
        return race;
    }

    static Boosts Pickup(Boosts.enBoost type, float cost, float x)
    {
        // Coins load the Coin prefab; the other kinds load the prefab named after their enum
        // value.
        var go = Object.Instantiate(Resources.Load<GameObject>(type == Boosts.enBoost.Coin ? "Coin" : type.ToString()));
        go.transform.position = new Vector3(x, 3);
        var boost = go.GetComponent<Boosts>();
        // Cost is how much the pickup gives.
        boost.Cost = cost;
        return boost;
    }

    // The player's shot: the rocket it launches.
    static RocketScript Fire(Car2DController car)
    {
        // Snapshots the rockets in flight, fires, and returns the one new rocket; Single throws
        // unless exactly one was added.
        var flying = Pool.instance.rockets.Select(r => r.transform).ToList();
        car.Fire();
        return Pool.instance.rockets.Select(r => r.transform).Except(flying).Single().GetComponent<RocketScript>();
    }

    static void Particles(GameObject go, float duration)
    {
        // Reuses the object's ParticleSystem or adds one, then makes it a single non-looping run
        // of the given length.
        var main = (go.GetComponent<ParticleSystem>() ?? go.AddComponent<ParticleSystem>()).main;
        main.loop = false;
        main.duration = duration;
    }

    static Rigidbody2D Body(string name) => new GameObject(name).AddComponent<Rigidbody2D>();

    // Another object's collider, as the physics passes it in trigger and collision messages.
    static Collider2D Hit(string layer, string tag = "Untagged") =>
        Build<BoxCollider2D>(layer + " " + tag, c => { c.gameObject.layer = LayerMask.NameToLayer(layer); c.gameObject.tag = tag; });

    /// <summary>
    /// The impact speed is carried on x of relativeVelocity, and the single contact point is at the
    /// other object's position.
    /// </summary>
    static Collision2D Collide(Collider2D other, float speed) => new Collision2D
    {
        collider = other,
        relativeVelocity = new Vector2(speed, 0),
        contacts = new[] { new ContactPoint2D { point = other.transform.position } },
    };

    // Delivers a message to the scripts on the object, as the engine does.
    static void Send(Component to, string message, object arg = null)
    {
        // Methods are matched by name and parameter count: none when no argument is given,
        // otherwise one.
        int n = arg == null ? 0 : 1;
        // Inactive components are included, but only those on the target's own object, not on its
        // children.
        foreach (var mb in to.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.gameObject == to.gameObject))
        {
            var m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == n);
            // A message method that returns an IEnumerator is run as a coroutine on its script, as
            // Unity does for such messages.
            if (m != null && m.Invoke(mb, n == 0 ? null : new[] { arg }) is IEnumerator e) mb.StartCoroutine(e);
        }
    }
}
