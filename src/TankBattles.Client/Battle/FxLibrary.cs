/*
 * Builds battle visual effects entirely from code. Each public method assembles a tree of
 * GameObjects that carry configured ParticleSystems and, for some effects, point lights, all drawn
 * with a shared set of materials loaded in the constructor. One-shot effects (muzzle blast,
 * sparks, ground hit, explosion, penetration) hang under a temporary root beneath the library's
 * root transform, and that root destroys itself after a fixed lifetime. Persistent effects and the
 * exhaust and track-dust emitters are parented to a caller's transform and returned to the caller.
 * Every system is made by System, shaped by the private module helpers, and started only by an
 * explicit Play, because systems are created stopped with play-on-awake off.
 */
using UnityEngine;

namespace TankBattles.Client.Battle
{
    // Composes composite effects out of small particle Systems. Everything is built at runtime from
    // one of seven sprite-atlas materials so there are no authored particle prefabs.
    public sealed class FxLibrary
    {
        /// <summary>
        /// Parent for every temporary root made by Root, for flash lights and for muzzle ground
        /// dust; persistent effects go under the caller's transform instead.
        /// </summary>
        private readonly Transform _root;
        /// <summary>
        /// Shared by every system built here; renderers take them as sharedMaterial, so all effects
        /// using one material share that material.
        /// </summary>
        private readonly Material _smoke, _fire, _fireBall, _glow, _muzzle, _spark, _debris;

        /// <summary>
        /// Loads each material by path from a Resources folder; a path that does not resolve leaves
        /// its field null, and System still assigns that null to the renderer.
        /// </summary>
        public FxLibrary(Transform root)
        {
            _root = root;
            _smoke = Resources.Load<Material>("Fx/Materials/Smoke");
            _fire = Resources.Load<Material>("Fx/Materials/Fire");
            _fireBall = Resources.Load<Material>("Fx/Materials/FireBall");
            _glow = Resources.Load<Material>("Fx/Materials/Glow");
            _muzzle = Resources.Load<Material>("Fx/Materials/Muzzle");
            _spark = Resources.Load<Material>("Fx/Materials/Spark");
            _debris = Resources.Load<Material>("Fx/Materials/Debris");
        }

        /// <summary>
        /// Only the smoke material is checked, so a true value says nothing about the other six.
        /// </summary>
        public bool Ready => _smoke != null;

        // The firing signature: a bright flash, a quick fireball and a rolling smoke ball pushed
        // forward along the bore, plus ground dust for the big guns and a brief light.
        public void Muzzle(Vector3 position, Vector3 direction, float caliberMm, float groundY)
        {
            // The scale factor is caliber over 85 clamped to 0.5–1.6: a 122 mm gun gives about
            // 1.44, a 40 mm gun is raised to 0.5 and a 152 mm gun is capped at 1.6.
            float k = Mathf.Clamp(caliberMm / 85f, 0.5f, 1.6f);
            // The root faces along the bore, so cone shapes, which emit along local forward, push
            // fire and smoke out of the muzzle; it removes itself after 4 s, longer than the
            // smoke's 3.2 s maximum life.
            var root = Root("Muzzle", position, Quaternion.LookRotation(direction), 4f);

            var flash = System(root, "Flash", _muzzle, 0.09f, 1);
            Main(flash, 0.06f, 0.08f, 0f, 3.2f * k, 4f * k, new Color(1f, 0.85f, 0.6f, 1f));
            // The flash sits 0.6 m times k ahead of the muzzle point, so bigger guns throw it
            // further forward.
            flash.transform.localPosition = Vector3.forward * 0.6f * k;
            Burst(flash, 2);

            var fireball = System(root, "Fireball", _fireBall, 0.2f, 1);
            Main(fireball, 0.08f, 0.16f, 6f * k, 0.9f * k, 1.8f * k, new Color(1f, 0.62f, 0.3f, 1f));
            Shape(fireball, ParticleSystemShapeType.Cone, 12f, 0.1f);
            Burst(fireball, 8);
            SizeOverLife(fireball, 0.6f, 1.4f);
            Fade(fireball, new Color(1f, 0.8f, 0.5f), new Color(0.6f, 0.3f, 0.1f));
            Sheet(fireball);

            // The smoke count is 10k rounded: k = 1.44 gives 14 puffs, k = 0.5 gives 5.
            var smoke = System(root, "Smoke", _smoke, 3.5f, 1);
            Main(smoke, 1.8f, 3.2f, 7f * k, 1.4f * k, 2.6f * k, new Color(0.7f, 0.68f, 0.64f, 0.5f));
            Shape(smoke, ParticleSystemShapeType.Cone, 18f, 0.2f);
            Burst(smoke, Mathf.RoundToInt(10f * k));
            SizeOverLife(smoke, 0.5f, 3.2f);
            Drag(smoke, 3.5f, Vector3.up * 0.35f);
            Fade(smoke, new Color(0.74f, 0.72f, 0.68f), new Color(0.6f, 0.58f, 0.55f));
            Sheet(smoke);

            // Dust is raised only for guns of 75 mm or more whose muzzle sits less than 3.2 m
            // above the given ground height; a 76 mm gun at 2 m qualifies, one at 4 m does not.
            if (caliberMm >= 75f && position.y - groundY < 3.2f)
            {
                // Parented to the library root rather than the muzzle root, so it stays level at
                // ground height instead of taking the bore's rotation; Play(root) does not reach
                // it, hence its own Play and its own 3.5 s Destroy below.
                var dust = System(_root, "Ground dust", _smoke, 3f, 1);
                dust.transform.SetPositionAndRotation(new Vector3(position.x, groundY + 0.2f, position.z), Quaternion.identity);
                Main(dust, 1.2f, 2.4f, 5f * k, 1.6f * k, 3.2f * k, new Color(0.6f, 0.54f, 0.44f, 0.45f));
                // Turning the circle 90 degrees about x lays the ring flat on the ground so the
                // dust spreads along the surface.
                var shape = dust.shape; shape.shapeType = ParticleSystemShapeType.Circle; shape.radius = 1.2f; shape.rotation = new Vector3(90f, 0f, 0f);
                Burst(dust, 14);
                SizeOverLife(dust, 0.6f, 2.2f);
                Drag(dust, 4f, Vector3.up * 0.2f);
                Fade(dust, new Color(0.62f, 0.56f, 0.46f), new Color(0.55f, 0.5f, 0.42f));
                Sheet(dust);
                Play(dust);
                Object.Destroy(dust.gameObject, 3.5f);
            }

            // Systems are created stopped with play-on-awake off, so nothing shows until this
            // call, made after every module is configured.
            Play(root);
            // The light's range grows with k; at k = 1 it reaches 6 m and lasts 0.09 s.
            Flash(position, 6f * k, new Color(1f, 0.72f, 0.4f), 0.09f);
        }

        // A hit on armour: hot sparks that fall with gravity and stretch with their velocity,
        // a brief glint and one small puff of smoke.
        public void Sparks(Vector3 position, Vector3 direction, bool ricochet)
        {
            // A direction with squared length of 0.01 or less is replaced by up, so LookRotation
            // never receives a near-zero vector.
            var root = Root("Sparks", position, Quaternion.LookRotation(direction.sqrMagnitude > 0.01f ? direction : Vector3.up), 1.5f);
            var sparks = System(root, "Sparks", _spark, 0.7f, 1);
            // A ricochet throws sparks twice as fast, in a 25-degree cone instead of 70 and with
            // 26 rather than 18 particles, so glancing hits read as a tight, fast spray.
            Main(sparks, 0.25f, 0.6f, ricochet ? 18f : 9f, 0.06f, 0.12f, new Color(1f, 0.82f, 0.5f, 1f));
            Shape(sparks, ParticleSystemShapeType.Cone, ricochet ? 25f : 70f, 0.05f);
            Burst(sparks, ricochet ? 26 : 18);
            Gravity(sparks, 1.2f);
            // Switches the renderer from billboards to stretched quads whose length follows
            // velocity, so fast sparks draw as streaks.
            Stretch(sparks, 0.05f);
            Fade(sparks, new Color(1f, 0.9f, 0.6f), new Color(1f, 0.4f, 0.1f));

            var glint = System(root, "Glint", _glow, 0.12f, 1);
            Main(glint, 0.07f, 0.1f, 0f, 0.8f, 1.2f, new Color(1f, 0.85f, 0.6f, 1f));
            Burst(glint, 1);

            var puff = System(root, "Puff", _smoke, 1.2f, 1);
            Main(puff, 0.6f, 1f, 1.5f, 0.4f, 0.8f, new Color(0.55f, 0.52f, 0.48f, 0.4f));
            Burst(puff, 4);
            SizeOverLife(puff, 0.5f, 2f);
            Sheet(puff);

            Play(root);
        }

        // A shell striking the ground or a building: falling clods and a dust cloud, paler when a
        // building was hit.
        public void GroundHit(Vector3 position, float caliberMm, bool building)
        {
            // Same caliber factor as the muzzle but capped at 1.8: 85 mm gives 18 clods and 9 dust
            // puffs, while 152 mm (k about 1.79) gives 32 and 16.
            float k = Mathf.Clamp(caliberMm / 85f, 0.5f, 1.8f);
            var root = Root("Ground hit", position, Quaternion.identity, 5f);
            var clods = System(root, "Clods", _debris, 2f, 1);
            // The building flag picks the paler clod colour; the same flag picks the dust colour
            // below.
            Main(clods, 0.7f, 1.4f, 9f * k, 0.1f, 0.3f, building ? new Color(0.85f, 0.8f, 0.72f, 1f) : new Color(0.7f, 0.62f, 0.5f, 1f));
            Shape(clods, ParticleSystemShapeType.Cone, 30f, 0.2f);
            // Cone shapes emit along local forward; pitching the emitter -90 degrees about x aims
            // that forward straight up, since the root itself has no rotation.
            clods.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            Burst(clods, Mathf.RoundToInt(18f * k));
            Gravity(clods, 1.5f);
            Sheet(clods);

            var dust = System(root, "Dust", _smoke, 4f, 1);
            Main(dust, 1.8f, 3.2f, 3f * k, 1.2f * k, 2.6f * k, building ? new Color(0.72f, 0.68f, 0.6f, 0.6f) : new Color(0.58f, 0.52f, 0.42f, 0.6f));
            Shape(dust, ParticleSystemShapeType.Hemisphere, 0f, 0.4f);
            Burst(dust, Mathf.RoundToInt(9f * k));
            SizeOverLife(dust, 0.5f, 2.4f);
            Drag(dust, 3f, Vector3.up * 0.25f);
            Sheet(dust);

            Play(root);
        }

        // A detonation: big rolling fireball, orange light, dark smoke, debris.
        public void Explosion(Vector3 position, float caliberMm)
        {
            // The factor is clamped to 0.6–2.2: an 85 mm shell gives k = 1, so 16 fireball
            // sprites, 26 debris and 14 smoke puffs; the 180 value that Wreck passes for an ammo
            // rack gives k of about 2.12, 55 debris and 30 smoke puffs.
            float k = Mathf.Clamp(caliberMm / 85f, 0.6f, 2.2f);
            var root = Root("Explosion", position, Quaternion.identity, 7f);

            var fire = System(root, "Fireball", _fireBall, 0.6f, 1);
            Main(fire, 0.25f, 0.5f, 5f * k, 1.6f * k, 3.2f * k, new Color(1f, 0.6f, 0.28f, 1f));
            // The sphere radius scales with k, so a larger blast starts its fireball from a wider
            // volume.
            Shape(fire, ParticleSystemShapeType.Sphere, 0f, 0.4f * k);
            Burst(fire, 16);
            SizeOverLife(fire, 0.5f, 1.6f);
            Fade(fire, new Color(1f, 0.85f, 0.55f), new Color(0.5f, 0.2f, 0.05f));
            Sheet(fire);

            var debris = System(root, "Debris", _debris, 2.5f, 1);
            Main(debris, 0.8f, 1.8f, 14f * k, 0.12f, 0.35f, new Color(0.9f, 0.85f, 0.8f, 1f));
            Shape(debris, ParticleSystemShapeType.Hemisphere, 0f, 0.3f);
            Burst(debris, Mathf.RoundToInt(26f * k));
            Gravity(debris, 1.6f);
            Sheet(debris);

            var smoke = System(root, "Smoke", _smoke, 6f, 1);
            Main(smoke, 3f, 5f, 3.5f * k, 2.2f * k, 4f * k, new Color(0.26f, 0.24f, 0.22f, 0.75f));
            Shape(smoke, ParticleSystemShapeType.Hemisphere, 0f, 0.8f * k);
            Burst(smoke, Mathf.RoundToInt(14f * k));
            SizeOverLife(smoke, 0.5f, 2.6f);
            // An upward push of 1, stronger than any other one-shot smoke here, makes the dark
            // cloud rise as a column over its life of up to 5 s.
            Drag(smoke, 2.5f, Vector3.up * 1f);
            Fade(smoke, new Color(0.3f, 0.28f, 0.26f), new Color(0.45f, 0.43f, 0.4f));
            Sheet(smoke);

            Play(root);
            // The light reaches 12 m times k and holds for 0.25 s, twice the muzzle's reach for
            // the same k.
            Flash(position, 12f * k, new Color(1f, 0.6f, 0.3f), 0.25f);
        }

        // Penetration: a flash, sparks and dark smoke thrown back against the shot direction.
        public void Penetration(Vector3 position, Vector3 direction)
        {
            // The root faces against the shot, so the cones throw sparks and smoke back out of the
            // hole; a near-zero direction falls back to up, as in Sparks.
            var root = Root("Penetration", position, Quaternion.LookRotation(direction.sqrMagnitude > 0.01f ? -direction : Vector3.up), 3f);
            var jet = System(root, "Flash", _glow, 0.15f, 1);
            Main(jet, 0.1f, 0.14f, 0f, 2.2f, 2.8f, new Color(1f, 0.75f, 0.45f, 1f));
            Burst(jet, 1);
            var sparks = System(root, "Sparks", _spark, 0.6f, 1);
            Main(sparks, 0.2f, 0.45f, 12f, 0.07f, 0.12f, new Color(1f, 0.75f, 0.4f, 1f));
            Shape(sparks, ParticleSystemShapeType.Cone, 45f, 0.05f);
            Burst(sparks, 22);
            Gravity(sparks, 1f);
            Stretch(sparks, 0.05f);
            var smoke = System(root, "Smoke", _smoke, 2.5f, 1);
            Main(smoke, 1.2f, 2.2f, 2.5f, 0.6f, 1.2f, new Color(0.2f, 0.19f, 0.18f, 0.7f));
            Shape(smoke, ParticleSystemShapeType.Cone, 30f, 0.1f);
            Burst(smoke, 8);
            SizeOverLife(smoke, 0.5f, 2.8f);
            Drag(smoke, 2f, Vector3.up * 0.6f);
            Sheet(smoke);
            Play(root);
            Flash(position, 5f, new Color(1f, 0.6f, 0.3f), 0.12f);
        }

        // A destroyed vehicle: an explosion (bigger for an ammo rack), then a lasting fire with a
        // black smoke column and a flickering light, parented to the wreck.
        public GameObject Wreck(Transform parent, Vector3 localPosition, bool ammoRack)
        {
            // The local offset is converted to world space for the one-shot explosion, while the
            // lasting fire below uses the local offset directly so it follows the wreck.
            var at = parent.TransformPoint(localPosition);
            // The explosion gets a fixed caliber rather than a weapon's: 180 for an ammo rack, 110
            // otherwise, which is k of about 2.12 against 1.29.
            Explosion(at, ammoRack ? 180f : 110f);
            // Unlike the one-shot effects, this root has no timed Destroy; it stays until the
            // caller or the destruction of its parent removes it.
            var root = new GameObject("Wreck fire");
            root.transform.SetParent(parent, false);
            root.transform.localPosition = localPosition;

            // Infinite duration becomes a 5 s cycle in System, and the true loop flag passed to
            // Main keeps it emitting at the Rate set below; Main writes main.loop after System, so
            // Main's flag is the one in effect.
            var flames = System(root.transform, "Flames", _fire, float.PositiveInfinity, 0);
            Main(flames, 0.6f, 1.1f, 1.5f, 0.8f, 1.8f, new Color(1f, 0.7f, 0.4f, 0.9f), true, true);
            Shape(flames, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(1.6f, 0.2f, 2.2f));
            Rate(flames, 26f);
            // Flames shrink from 0.8 to 0.2 of their start size, so each tongue tapers as it
            // rises.
            SizeOverLife(flames, 0.8f, 0.2f);
            Fade(flames, new Color(1f, 0.85f, 0.5f), new Color(0.6f, 0.2f, 0.05f));
            Sheet(flames);
            Drag(flames, 0.5f, Vector3.up * 2.2f);

            var smoke = System(root.transform, "Smoke column", _smoke, float.PositiveInfinity, 0);
            Main(smoke, 6f, 9f, 1.2f, 2.2f, 4f, new Color(0.08f, 0.075f, 0.07f, 0.8f), true, true);
            Shape(smoke, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(1.4f, 0.4f, 2f));
            Rate(smoke, 9f);
            SizeOverLife(smoke, 0.6f, 4.5f);
            // The wind is applied in world space with 0.6 along world x, so the column leans the
            // same way whichever way the wreck faces.
            Drag(smoke, 0.6f, Vector3.up * 2.4f + Vector3.right * 0.6f);
            Fade(smoke, new Color(0.1f, 0.09f, 0.08f), new Color(0.3f, 0.29f, 0.27f));
            Sheet(smoke);

            // Shadows are off on every light built here; the FireFlicker added to the root is
            // handed this light.
            var light = new GameObject("Fire light").AddComponent<Light>();
            light.transform.SetParent(root.transform, false);
            light.transform.localPosition = Vector3.up * 1.2f;
            light.type = LightType.Point;
            light.color = new Color(1f, 0.55f, 0.25f);
            light.range = 9f;
            light.intensity = 2.2f;
            light.shadows = LightShadows.None;
            root.AddComponent<FireFlicker>().Light = light;
            Play(root.transform);
            return root;
        }

        // A standing column of smoke over a ruin or in the distance, optionally with flames and a
        // light at its foot. It is pre-simulated so it appears fully grown.
        public GameObject SmokeColumn(Transform parent, Vector3 position, float scale, bool flames)
        {
            var root = new GameObject(flames ? "Ruin fire" : "Distant fire");
            root.transform.SetParent(parent, false);
            // Position is set after parenting, so the given position is in world space, unlike
            // Wreck and EngineFire, which take a local offset.
            root.transform.position = position;

            var smoke = System(root.transform, "Smoke column", _smoke, float.PositiveInfinity, 0);
            // Lifetime, size and emitter box grow with the square root of scale, while speed, rate
            // and wind grow linearly: scale 4 gives s = 2, so lives of 32–48 s, start sizes of
            // 9–15, speed 6.4 and 8.3 particles per second.
            float s = Mathf.Sqrt(scale);
            // A white start colour with 0.26 alpha leaves the tint to the SmokeFade gradient,
            // which multiplies the start colour.
            Main(smoke, 16f * s, 24f * s, 1.6f * scale, 4.5f * s, 7.5f * s, new Color(1f, 1f, 1f, 0.26f), true, true);
            Shape(smoke, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(3f, 0.5f, 3f) * s);
            Rate(smoke, 3.5f + 1.2f * scale);
            SizeOverLife(smoke, 0.7f, 6f);
            Drag(smoke, 0.25f, Vector3.up * 1.1f * scale + new Vector3(0.6f, 0f, 0.25f) * scale);
            SmokeFade(smoke, new Color(0.17f, 0.16f, 0.15f), new Color(0.42f, 0.41f, 0.39f));
            Sheet(smoke);
            // Main set the cap to 400, so this override must come after it; at scale 4, 8.3
            // particles per second living up to 48 s puts about 400 alive at once.
            var main = smoke.main;
            main.maxParticles = 600;

            if (flames)
            {
                var fire = System(root.transform, "Flames", _fire, float.PositiveInfinity, 0);
                Main(fire, 0.4f, 0.8f, 0.6f, 0.5f, 1.1f, new Color(1f, 0.6f, 0.3f, 0.7f), true, true);
                // The flame box and its rate scale linearly with scale, not with its square root
                // as the smoke does.
                Shape(fire, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(2.5f, 0.3f, 2.5f) * scale);
                Rate(fire, 6f * scale);
                SizeOverLife(fire, 0.8f, 0.2f);
                Fade(fire, new Color(1f, 0.8f, 0.45f), new Color(0.6f, 0.18f, 0.04f));
                Sheet(fire);
                Drag(fire, 0.5f, Vector3.up * 1.8f);

                var light = new GameObject("Fire light").AddComponent<Light>();
                light.transform.SetParent(root.transform, false);
                light.transform.localPosition = Vector3.up * 1.5f;
                light.type = LightType.Point;
                light.color = new Color(1f, 0.5f, 0.22f);
                // The light's range grows linearly with scale: 12 m at scale 1.
                light.range = 12f * scale;
                light.intensity = 0.9f;
                light.shadows = LightShadows.None;
                root.AddComponent<FireFlicker>().Light = light;
            }

            // Simulate with restart resets each system and advances it 20 s, so the column is
            // already grown on its first frame; Play then continues from that state.
            foreach (var ps in root.GetComponentsInChildren<ParticleSystem>())
            {
                ps.Simulate(20f, true, true);
                ps.Play(true);
            }
            return root;
        }

        // A burning engine deck: flames and dark smoke parented to the vehicle.
        public GameObject EngineFire(Transform parent, Vector3 localPosition)
        {
            // As with Wreck, this root stays until the caller or its parent removes it.
            var root = new GameObject("Engine fire");
            root.transform.SetParent(parent, false);
            root.transform.localPosition = localPosition;

            var flames = System(root.transform, "Flames", _fire, float.PositiveInfinity, 0);
            Main(flames, 0.4f, 0.8f, 1.2f, 0.5f, 1.1f, new Color(1f, 0.7f, 0.4f, 0.9f), true, true);
            Shape(flames, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(1f, 0.1f, 1.2f));
            Rate(flames, 22f);
            SizeOverLife(flames, 0.9f, 0.2f);
            Sheet(flames);
            Drag(flames, 0.5f, Vector3.up * 2f);

            // With no Shape call, the smoke keeps the particle system's default emitter shape.
            var smoke = System(root.transform, "Smoke", _smoke, float.PositiveInfinity, 0);
            Main(smoke, 3f, 5f, 1f, 1.2f, 2.2f, new Color(0.1f, 0.09f, 0.085f, 0.75f), true, true);
            Rate(smoke, 7f);
            SizeOverLife(smoke, 0.6f, 3.5f);
            Drag(smoke, 0.8f, Vector3.up * 2f);
            Sheet(smoke);

            Play(root.transform);
            return root;
        }

        // An exhaust emitter that starts at zero rate; the caller sets the rate from engine load.
        public ParticleSystem Exhaust(Transform parent, Vector3 localPosition)
        {
            // Parented directly to the caller's transform with no root of its own; the returned
            // system is what the caller drives.
            var exhaust = System(parent, "Exhaust", _smoke, float.PositiveInfinity, 0);
            exhaust.transform.localPosition = localPosition;
            // Pitching by -60 degrees and turning by 180 degrees aims the emitter's forward axis
            // upward and toward the parent's rear.
            exhaust.transform.localRotation = Quaternion.Euler(-60f, 180f, 0f);
            Main(exhaust, 1f, 1.8f, 1.6f, 0.35f, 0.7f, new Color(0.25f, 0.24f, 0.22f, 0.35f), true, true);
            Shape(exhaust, ParticleSystemShapeType.Cone, 10f, 0.05f);
            // The system starts at zero rate, and the caller raises rateOverTime to make it emit.
            Rate(exhaust, 0f);
            SizeOverLife(exhaust, 0.6f, 3f);
            Drag(exhaust, 2f, Vector3.up * 0.5f);
            Sheet(exhaust);
            // Played at once and looping, so the caller only ever needs to change the rate.
            exhaust.Play();
            return exhaust;
        }

        // A track dust emitter that starts at zero rate; the caller sets the rate from speed.
        public ParticleSystem TrackDust(Transform parent, Vector3 localPosition)
        {
            // Built like Exhaust but with a flat box emitter and no rotation, so dust rises where
            // it is placed.
            var dust = System(parent, "Track dust", _smoke, float.PositiveInfinity, 0);
            dust.transform.localPosition = localPosition;
            Main(dust, 1.6f, 2.8f, 0.8f, 0.9f, 1.8f, new Color(0.58f, 0.52f, 0.42f, 0.35f), true, true);
            Shape(dust, ParticleSystemShapeType.Box, 0f, 0f, new Vector3(0.6f, 0.1f, 0.6f));
            Rate(dust, 0f);
            SizeOverLife(dust, 0.6f, 2.6f);
            Drag(dust, 2.5f, Vector3.up * 0.3f);
            Sheet(dust);
            // Already running at zero rate; dust appears only once the caller raises the rate.
            dust.Play();
            return dust;
        }

        /// <summary>
        /// Every one-shot root is created under the library root at a world pose and scheduled for
        /// destruction after the given lifetime, which removes all its child systems and lights
        /// with it.
        /// </summary>
        private Transform Root(string name, Vector3 position, Quaternion rotation, float lifetime)
        {
            var go = new GameObject("Fx " + name);
            go.transform.SetParent(_root, false);
            go.transform.SetPositionAndRotation(position, rotation);
            Object.Destroy(go, lifetime);
            return go.transform;
        }

        /// <summary>
        /// Stopping and clearing first matters: Unity does not allow duration to change on a
        /// playing system, and a freshly added system plays on awake by default.
        /// </summary>
        private static ParticleSystem System(Transform parent, string name, Material material, float duration, int loops)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var ps = go.AddComponent<ParticleSystem>();
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            var main = ps.main;
            // Infinity maps to a 5 s cycle for looping emitters; finite durations are held to at
            // least 0.05 s.
            main.duration = float.IsInfinity(duration) ? 5f : Mathf.Max(0.05f, duration);
            // A loops value of 0 means looping, but Main later writes the flag again from its own
            // argument.
            main.loop = loops == 0;
            main.playOnAwake = false;
            // The rate starts at zero, so one-shot systems emit only their bursts and continuous
            // ones emit only what Rate sets.
            var emission = ps.emission; emission.rateOverTime = 0f;
            var renderer = go.GetComponent<ParticleSystemRenderer>();
            renderer.sharedMaterial = material;
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
            renderer.renderMode = ParticleSystemRenderMode.Billboard;
            // A material whose name begins with "Smoke" keeps a fudge of 0 and every other
            // material gets -10; a lower fudge makes Unity favour drawing that system in front
            // when transparent systems overlap, so fire and sparks tend to draw over smoke.
            renderer.sortingFudge = material != null && material.name.StartsWith("Smoke") ? 0f : -10f;
            return ps;
        }

        /// <summary>
        /// Start speed is random between 60% and 100% of speed, so 7 gives 4.2 to 7; start rotation
        /// is random over a full turn. Hierarchy scaling lets a scaled parent scale the particles,
        /// and every caller here leaves world true, so emitted particles stay put when the parent
        /// moves.
        /// </summary>
        private static void Main(ParticleSystem ps, float lifeMin, float lifeMax, float speed, float sizeMin, float sizeMax, Color color, bool loop = false, bool world = true)
        {
            var main = ps.main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(lifeMin, lifeMax);
            main.startSpeed = new ParticleSystem.MinMaxCurve(speed * 0.6f, speed);
            main.startSize = new ParticleSystem.MinMaxCurve(sizeMin, sizeMax);
            main.startRotation = new ParticleSystem.MinMaxCurve(0f, 2f * Mathf.PI);
            main.startColor = color;
            main.loop = loop;
            main.simulationSpace = world ? ParticleSystemSimulationSpace.World : ParticleSystemSimulationSpace.Local;
            // Caps each system at 400 live particles; SmokeColumn raises its own cap afterwards.
            main.maxParticles = 400;
            main.scalingMode = ParticleSystemScalingMode.Hierarchy;
        }

        /// <summary>
        /// Play(false) starts only the system it is called on, and the loop reaches every system
        /// under root, including nested ones.
        /// </summary>
        private static void Play(Component root)
        {
            foreach (var ps in root.GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play(false);
            }
        }

        /// <summary>
        /// Replaces all bursts with one burst at time zero; the count is narrowed to short, which
        /// holds every count passed here.
        /// </summary>
        private static void Burst(ParticleSystem ps, int count)
        {
            ps.emission.SetBursts(new[] { new ParticleSystem.Burst(0f, (short)count) });
        }

        /// <summary>
        /// Sets continuous emission in particles per second; zero silences a looping system without
        /// stopping it.
        /// </summary>
        private static void Rate(ParticleSystem ps, float rate)
        {
            var emission = ps.emission; emission.rateOverTime = rate;
        }

        /// <summary>
        /// Radius is floored at 0.001, so a zero radius never reaches Unity; a box, when given,
        /// becomes the shape scale that sets a box emitter's extent.
        /// </summary>
        private static void Shape(ParticleSystem ps, ParticleSystemShapeType type, float angle, float radius, Vector3? box = null)
        {
            var shape = ps.shape;
            shape.enabled = true;
            shape.shapeType = type;
            shape.angle = angle;
            shape.radius = Mathf.Max(0.001f, radius);
            if (box.HasValue)
            {
                shape.scale = box.Value;
            }
        }

        /// <summary>
        /// The size multiplier eases from one value to the other over each particle's life: muzzle
        /// smoke goes from 0.5 to 3.2 times its start size, and flames from 0.8 down to 0.2.
        /// </summary>
        private static void SizeOverLife(ParticleSystem ps, float from, float to)
        {
            var size = ps.sizeOverLifetime;
            size.enabled = true;
            size.size = new ParticleSystem.MinMaxCurve(1f, AnimationCurve.EaseInOut(0f, from, 1f, to));
        }

        /// <summary>
        /// Colours blend from start to end over life, multiplied with the start colour; alpha rises
        /// from 0 to full in the first 8% of life, is 0.6 at half life and reaches 0 at death, so
        /// no sprite pops in or out.
        /// </summary>
        private static void Fade(ParticleSystem ps, Color start, Color end)
        {
            var fade = ps.colorOverLifetime;
            fade.enabled = true;
            var gradient = new Gradient();
            gradient.SetKeys(
                new[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) },
                new[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f, 0.08f), new GradientAlphaKey(0.6f, 0.5f), new GradientAlphaKey(0f, 1f) });
            fade.color = gradient;
        }

        // Smoke stays dark through the fade-in and only washes out as it ages and thins, so solid
        // smoke never flashes white at birth.
        private static void SmokeFade(ParticleSystem ps, Color start, Color end)
        {
            // Compared with Fade, the colour holds at its start value until a quarter of life,
            // alpha peaks at 12% of life and is 0.55 at 55%.
            var fade = ps.colorOverLifetime;
            fade.enabled = true;
            var gradient = new Gradient();
            gradient.SetKeys(
                new[] { new GradientColorKey(start, 0f), new GradientColorKey(start, 0.25f), new GradientColorKey(end, 1f) },
                new[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f, 0.12f), new GradientAlphaKey(0.55f, 0.55f), new GradientAlphaKey(0f, 1f) });
            fade.color = gradient;
        }

        /// <summary>
        /// Drag slows every particle regardless of its size; the wind is a constant world-space
        /// acceleration, so it points the same way however the emitter is rotated.
        /// </summary>
        private static void Drag(ParticleSystem ps, float drag, Vector3 wind)
        {
            var limit = ps.limitVelocityOverLifetime;
            limit.enabled = true;
            limit.drag = drag;
            limit.multiplyDragByParticleSize = false;
            var force = ps.forceOverLifetime;
            force.enabled = true;
            force.space = ParticleSystemSimulationSpace.World;
            force.x = wind.x; force.y = wind.y; force.z = wind.z;
        }

        /// <summary>
        /// Scales the physics gravity for this system only; sparks use 1 to 1.2 and debris up to
        /// 1.6, so fragments arc down.
        /// </summary>
        private static void Gravity(ParticleSystem ps, float g)
        {
            var main = ps.main;
            main.gravityModifier = g;
        }

        /// <summary>
        /// Velocity scale lengthens each quad with its speed, and a length scale of 1.5 adds fixed
        /// elongation on top.
        /// </summary>
        private static void Stretch(ParticleSystem ps, float velocityScale)
        {
            var renderer = ps.GetComponent<ParticleSystemRenderer>();
            renderer.renderMode = ParticleSystemRenderMode.Stretch;
            renderer.velocityScale = velocityScale;
            renderer.lengthScale = 1.5f;
        }

        /// <summary>
        /// With frame-over-time at zero, the 2x2 atlas never animates; each particle instead takes
        /// a random start tile, so neighbouring sprites differ, and the rotation module adds a
        /// random spin between -0.6 and 0.6 radians per second.
        /// </summary>
        private static void Sheet(ParticleSystem ps)
        {
            var sheet = ps.textureSheetAnimation;
            sheet.enabled = true;
            sheet.numTilesX = 2;
            sheet.numTilesY = 2;
            sheet.animation = ParticleSystemAnimationType.WholeSheet;
            sheet.frameOverTime = new ParticleSystem.MinMaxCurve(0f);
            sheet.startFrame = new ParticleSystem.MinMaxCurve(0f, 3.99f);
            sheet.cycleCount = 1;
            var rotation = ps.rotationOverLifetime;
            rotation.enabled = true;
            rotation.z = new ParticleSystem.MinMaxCurve(-0.6f, 0.6f);
        }

        /// <summary>
        /// Builds a short point light under the library root, hands it and the duration to
        /// FireFlicker, and destroys the object 0.05 s after the duration ends.
        /// </summary>
        private void Flash(Vector3 position, float range, Color color, float duration)
        {
            var go = new GameObject("Flash light");
            go.transform.SetParent(_root, false);
            go.transform.position = position;
            var light = go.AddComponent<Light>();
            light.type = LightType.Point;
            light.color = color;
            light.range = range;
            light.intensity = 5f;
            light.shadows = LightShadows.None;
            go.AddComponent<FireFlicker>().Fade(light, duration);
            Object.Destroy(go, duration + 0.05f);
        }
    }
}
