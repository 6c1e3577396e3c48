using System.Collections.Generic;
using TankBattles.Client.Audio;
using TankBattles.Shared.Battle;
using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// World sound for the battle: ambience, gunfire, impacts, explosions and the crew voice.
    ///
    /// Every cue gets its own short-lived source, and the number of cues playing at once is
    /// capped, so a salvo from a field of AIs cannot pile up without limit in the middle of a
    /// fight. The whole block spatialises with the camera as listener, so firing at a tank
    /// you cannot see localises it to within a few degrees.
    /// </summary>
    public sealed class BattleAudio
    {
        readonly Transform _root;
        readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        readonly AudioSource _voice;                       // one voice at a time, like the radio
        readonly Queue<string> _voiceQueue = new Queue<string>();
        readonly Dictionary<string, float> _voiceLast = new Dictionary<string, float>();
        readonly Delayer _owner;
        float _voiceBusyUntil;
        const int MaxOneShots = 28;
        int _oneShots;
        AudioSource _wind;
        float _nextAmbient;
        bool _city;
        public BattleAudio(Transform root)
        {
            _root = root;
            _owner = root.gameObject.AddComponent<Delayer>();
            foreach (AudioClip c in Resources.LoadAll<AudioClip>("Audio"))
            {
                _clips[c.name] = c;
            }
            // The crew's radio channel. 2D and on its own source so a burst of voice lines
            // never steals from the gunfire pool, and one line can cut the last one off.
            _voice = new GameObject("Crew voice").AddComponent<AudioSource>();
            _voice.transform.SetParent(root, false);
            _voice.spatialBlend = 0f;
            _voice.volume = 0.9f;
            _voice.priority = 0;
        }

        /// <summary>Wind bed and a rolling schedule of distant battle sounds, crow calls and, in the city,
        ///   metal sounds so the field is never silent between shots. Sounds spawn around the listener
        ///   at random bearings and spatialise.</summary>
        public void StartAmbient(bool city)
        {
            _city = city;
            AudioClip wind = Clip("AmbientWind");
            if (wind == null || _wind != null)
            {
                return;
            }
            _wind = new GameObject("Ambient wind").AddComponent<AudioSource>();
            _wind.transform.SetParent(_root, false);
            _wind.clip = wind;
            _wind.loop = true;
            _wind.spatialBlend = 0f;
            _wind.priority = 200;
            _wind.time = Random.Range(0f, wind.length);
            _wind.Play();
            _nextAmbient = Time.unscaledTime + Random.Range(4f, 10f);
        }

        void UpdateAmbient()
        {
            if (_wind != null)
            {
                _wind.volume = 0.55f * AudioBus.Gain(AudioBus.Group.Ambient);
            }
            if (_wind == null || Time.unscaledTime < _nextAmbient || Listener == null)
            {
                return;
            }
            _nextAmbient = Time.unscaledTime + Random.Range(7f, 22f);
            float roll = Random.value;
            string name;
            float radius;
            float vol;
            if (roll < 0.5f)
            {
                name = "AmbientBattle" + Random.Range(0, 3);
                radius = Random.Range(350f, 700f);
                vol = 0.9f;
            }
            else if (roll < 0.75f && _city)
            {
                name = "AmbientMetal" + Random.Range(0, 2);
                radius = Random.Range(25f, 60f);
                vol = 0.45f;
            }
            else
            {
                name = "AmbientCrow" + Random.Range(0, 2);
                radius = Random.Range(40f, 120f);
                vol = 0.5f;
            }
            Vector3 dir = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward;
            PlayAt(name, Listener.position + dir * radius + Vector3.up * 8f, vol, radius * 0.6f, radius * 3f, 0.08f, 1f, AudioBus.Group.Ambient);
        }

        AudioClip Clip(string name)
        {
            return _clips.TryGetValue(name, out AudioClip c) ? c : null;
        }

        static Transform Listener
        {
            get { return Camera.main != null ? Camera.main.transform : null; }
        }

        /// <summary>One spatial cue: a fresh source placed at a point in the world, self-destructing.</summary>
        public void PlayAt(string name, Vector3 position, float volume, float minDistance, float maxDistance, float pitchJitter = 0.06f, float spatial = 1f, AudioBus.Group group = AudioBus.Group.Combat)
        {
            AudioClip clip = Clip(name);
            if (clip == null)
            {
                return;
            }
            Transform listener = Listener;
            // Every AI tank in a wide arena fires the same cannon; letting them stack into one
            // loud smear makes the battle sound like a storm instead of a fight. Once the cap is
            // reached only cues close to the listener still play.
            if (_oneShots >= MaxOneShots)
            {
                if (listener == null || Vector3.Distance(listener.position, position) > minDistance * 4f)
                {
                    return;
                }
            }
            GameObject go = new GameObject("Sfx " + name);
            go.transform.SetParent(_root, false);
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume * AudioBus.Gain(group);
            source.pitch = 1f + Random.Range(-pitchJitter, pitchJitter);
            source.spatialBlend = spatial;
            source.rolloffMode = AudioRolloffMode.Logarithmic;
            source.minDistance = minDistance;
            source.maxDistance = maxDistance;
            source.dopplerLevel = 0f;
            source.Play();
            _oneShots++;
            float life = clip.length / Mathf.Max(0.5f, source.pitch) + 0.1f;
            Object.Destroy(go, life);
            // The count comes back down once the clip has finished playing.
            _owner.Delay(life, () => { _oneShots--; });
        }

        public void ShotFired(in ShotFiredMsg shot, bool own)
        {
            Vector3 muzzle = new Vector3(shot.Muzzle.X, shot.Muzzle.Y, shot.Muzzle.Z);
            // Small, medium and large calibres each have their own report. Far shots use the
            // "Far" variant so distant fire is still heard, just smaller.
            string cannon = shot.CaliberMm < 57f ? "ShotSmall" : shot.CaliberMm < 100f ? "ShotMedium" : "ShotLarge";
            Transform listener = Listener;
            float distance = listener != null ? Vector3.Distance(listener.position, muzzle) : 0f;
            if (own)
            {
                // Your own gun does not need 300 m of falloff to tell you it fired.
                PlayAt(cannon, muzzle, 1f, 8f, 600f, 0.04f, 0.35f, AudioBus.Group.Combat);
                AudioBus.Duck(0.35f, 0.3f);
            }
            else if (distance > 160f)
            {
                PlayAt(cannon + "Far", muzzle, 1f, 60f, 1400f, 0.05f, 1f, AudioBus.Group.Combat);
            }
            else
            {
                PlayAt(cannon, muzzle, 1f, 15f, 900f, 0.05f, 1f, AudioBus.Group.Combat);
            }
        }

        /// <summary>Explosion, ground hit, penetration, ricochet or non-penetrating hit, depending on how the round ended.</summary>
        public void Impact(in ShotEndMsg end)
        {
            Vector3 point = new Vector3(end.Point.X, end.Point.Y, end.Point.Z);
            if (end.Exploded)
            {
                PlayAt("ExplosionHE", point, 1f, 12f, 900f, 0.06f, 1f, AudioBus.Group.Combat);
            }
            else if (end.Target == ShotEndMsg.NoTarget)
            {
                PlayAt("HitGround", point, 0.8f, 8f, 500f, 0.06f, 1f, AudioBus.Group.Combat);
            }
            else if (end.Outcome == Shared.Combat.ShotOutcome.Penetration)
            {
                PlayAt("HitPenetration", point, 1f, 10f, 600f, 0.06f, 1f, AudioBus.Group.Combat);
            }
            else if (end.Outcome == Shared.Combat.ShotOutcome.Ricochet)
            {
                PlayAt("HitRicochet", point, 0.9f, 8f, 500f, 0.06f, 1f, AudioBus.Group.Combat);
            }
            else
            {
                PlayAt("HitNoPen", point, 0.9f, 8f, 500f, 0.06f, 1f, AudioBus.Group.Combat);
            }
        }

        public void VehicleExploded(Vector3 position)
        {
            PlayAt("ExplosionTank", position, 1f, 18f, 1500f, 0.03f, 1f, AudioBus.Group.Combat);
        }

        public void Reloaded()
        {
            PlayAt("Reload", Listener != null ? Listener.position : Vector3.zero, 0.55f, 1f, 10f, 0.03f, 0f, AudioBus.Group.Combat);
        }

        // ------------------------------------------------------------------ voice

        public string VoiceSpeaker { get; private set; }
        static readonly HashSet<string> UrgentVoices = new HashSet<string>
        {
            // Anything that means you are about to die or need to act now; a fire caption
            // shown two seconds after the fire is worse than none.
            "Fire", "Destroyed", "Ammo", "EngineDestroyed"
        };
        readonly Dictionary<string, List<AudioClip>> _voiceClips = new Dictionary<string, List<AudioClip>>();
        bool _voicesLoaded;
        readonly Dictionary<string, int> _voiceLastVariant = new Dictionary<string, int>();

        void LoadVoices()
        {
            _voicesLoaded = true;
            TextAsset list = Resources.Load<TextAsset>("Audio/Voice/voices");
            if (list == null)
            {
                return;
            }
            string[] names = list.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
            {
                return;
            }
            VoiceSpeaker = names[Random.Range(0, names.Length)].Trim();
            foreach (AudioClip c in Resources.LoadAll<AudioClip>("Audio/Voice/" + VoiceSpeaker))
            {
                // 'AimSight_2' is the third take of AimSight; the number is only the file name.
                int u = c.name.LastIndexOf('_');
                string ev = u > 0 ? c.name.Substring(0, u) : c.name;
                if (!_voiceClips.TryGetValue(ev, out List<AudioClip> takes))
                {
                    _voiceClips[ev] = takes = new List<AudioClip>();
                }
                takes.Add(c);
            }
        }

        /// <summary>Queues one line of crew voice (e.g. "VoiceFire"). The queue is shallow: the crew
        ///   does not pile up lines, and an urgent line cuts off whatever is playing or waiting.</summary>
        public void Voice(string name)
        {
            if (!AudioBus.CrewVoice)
            {
                return;
            }
            if (!_voicesLoaded)
            {
                LoadVoices();
            }
            // 'VoiceFire' and 'Fire' are the same line; fold both into one key. Hurt lines
            // the speaker did not record fall back to the general crew line.
            string ev = name.StartsWith("Voice") ? name.Substring(5) : name;
            if (!_voiceClips.ContainsKey(ev) && ev.EndsWith("Hurt"))
            {
                ev = "Crew";
            }
            if (!_voiceClips.TryGetValue(ev, out List<AudioClip> clips) || clips.Count == 0)
            {
                return;   // no such line, or this speaker did not record it
            }
            // The same announcement repeated inside a couple of seconds is the crew nagging
            // you; one cheap gate keeps the gun captions from being read out on every shot.
            if (_voiceLast.TryGetValue(ev, out float last) && Time.unscaledTime - last < 2f)
            {
                return;
            }
            _voiceLast[ev] = Time.unscaledTime;
            if (UrgentVoices.Contains(ev))
            {
                _voice.Stop();
                _voiceQueue.Clear();
                _voiceBusyUntil = 0f;
            }
            if (_voiceQueue.Count < 3)
            {
                _voiceQueue.Enqueue(ev);
            }
        }

        AudioClip PickVariant(string ev)
        {
            List<AudioClip> list = _voiceClips[ev];
            int i = Random.Range(0, list.Count);
            // Never the same take twice running when a speaker has several takes per event.
            if (list.Count > 1 && _voiceLastVariant.TryGetValue(ev, out int last) && last == i)
            {
                i = (i + 1) % list.Count;
            }
            _voiceLastVariant[ev] = i;
            return list[i];
        }

        public void Update()
        {
            UpdateAmbient();
            _voice.volume = 0.9f * AudioBus.Gain(AudioBus.Group.Voice);
            // One at a time, in order, with a short gap - crews talk over each other less when forced to.
            if (_voiceQueue.Count > 0 && Time.unscaledTime >= _voiceBusyUntil)
            {
                AudioClip clip = PickVariant(_voiceQueue.Dequeue());
                _voice.PlayOneShot(clip);
                _voiceBusyUntil = Time.unscaledTime + clip.length + 0.15f;
            }
        }

        /// <summary>The looping part of a tank's sound: engine, tracks, and burning.
        ///
        /// Kept on the tank's own source (not per cue) because an engine runs for the whole
        /// fight and its pitch follows the vehicle, which is the opposite of a one-shot.
        /// Own tank is partly non-spatial so it stays steady under the camera.</summary>
        public TankSound AttachTank(Transform hull, bool ussr, bool own)
        {
            AudioSource Loop(string clip, float volume)
            {
                AudioClip c = Clip(clip);
                if (c == null)
                {
                    return null;
                }
                AudioSource s = hull.gameObject.AddComponent<AudioSource>();
                s.clip = c;
                s.loop = true;
                s.volume = volume;
                s.spatialBlend = own ? 0.55f : 1f;
                s.rolloffMode = AudioRolloffMode.Logarithmic;
                s.minDistance = own ? 6f : 5f;
                s.maxDistance = 260f;
                s.dopplerLevel = 0.3f;
                s.time = Random.Range(0f, c.length);
                s.Play();
                return s;
            }
            string fuel = ussr ? "Diesel" : "Petrol";
            return new TankSound
            {
                Idle = Loop("Engine" + fuel + "Idle", 0.5f),
                Drive = Loop("Engine" + fuel + "Drive", 0f),
                Tracks = Loop("Tracks", 0f),
                Fire = null,
                Owner = this,
                Hull = hull,
                Own = own
            };
        }

        internal AudioClip FireClip { get { return Clip("FireLoop"); } }

        /// <summary>Runs delayed actions on unscaled time; drives the one-shot counter.</summary>
        sealed class Delayer : MonoBehaviour
        {
            readonly List<(float until, System.Action act)> _items = new List<(float, System.Action)>();
            public void Delay(float seconds, System.Action action)
            {
                _items.Add((Time.unscaledTime + seconds, action));
            }
            void Update()
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (Time.unscaledTime >= _items[i].until)
                    {
                        _items[i].act();
                        _items.RemoveAt(i);
                    }
                }
            }
        }

    }

    /// <summary>One tank's looping sources. Pitch follows speed, volume follows load, so a
    ///   vehicle under power is audibly different from an idling one without animation.</summary>
    public sealed class TankSound
    {
        public AudioSource Idle;
        public AudioSource Drive;
        public AudioSource Tracks;
        public AudioSource Fire;
        public BattleAudio Owner;
        public Transform Hull;
        public bool Own;

        static readonly float[] GearUp = { 2.2f, 4.5f, 7f, 9.5f };   // shift-up speeds

        float _load;
        int _gear;
        float _shiftUntil;

        public void Update(float speed, float accel, bool dead)
        {
            float engineBus = AudioBus.Gain(AudioBus.Group.Engines);
            if (dead)
            {
                foreach (AudioSource s in new[] { Idle, Drive, Tracks })
                {
                    if (s != null)
                    {
                        s.volume = Mathf.MoveTowards(s.volume, 0f, Time.deltaTime);
                    }
                }
                return;
            }
            float absSpeed = Mathf.Abs(speed);
            int gear = 0;
            while (gear < GearUp.Length && absSpeed > GearUp[gear])
            {
                gear++;
            }
            if (gear != _gear)
            {
                // A change of gear is a brief lull followed by a pitch step up.
                if (gear > _gear)
                {
                    _shiftUntil = Time.time + 0.35f;
                }
                _gear = gear;
            }
            bool shifting = Time.time < _shiftUntil;
            float low = gear == 0 ? 0f : GearUp[gear - 1];
            float high = gear < GearUp.Length ? GearUp[gear] : 13f;
            float rpm = Mathf.Clamp01((absSpeed - low) / Mathf.Max(0.5f, high - low)) * 0.7f
                        + Mathf.Clamp01(accel * 0.3f);
            if (shifting)
            {
                rpm *= 0.45f;
            }
            // Load rises with both speed and applied throttle, falls with coasting.
            float target = Mathf.Clamp01((absSpeed > 0.3f ? 0.35f : 0f) + rpm * 0.65f);
            _load = Mathf.Lerp(_load, target, Time.deltaTime * (shifting ? 6f : 2.5f));

            float gain = (Own ? 0.8f : 1f) * engineBus;
            if (Idle != null)
            {
                Idle.volume = (0.5f - _load * 0.35f) * gain;
                Idle.pitch = 0.9f + _load * 0.18f;
            }
            if (Drive != null)
            {
                Drive.volume = (0.12f + _load * 0.62f) * gain;
                Drive.pitch = 0.82f + _load * 0.26f;
            }
            if (Tracks != null)
            {
                // Tracks slap on the ground and dirt; they only swell once you are actually moving.
                Tracks.volume = Mathf.Clamp01((absSpeed - 0.4f) / 6f) * 0.6f * gain;
                Tracks.pitch = 0.75f + Mathf.Clamp01(absSpeed / 14f) * 0.45f;
            }
            if (Fire != null)
            {
                Fire.volume = 0.6f * AudioBus.Gain(AudioBus.Group.Combat);
            }
        }

        public void StopEngine()
        {
            foreach (AudioSource s in new[] { Idle, Drive, Tracks })
            {
                if (s != null)
                {
                    s.Stop();
                }
            }
        }

        public void SetFire(bool on)
        {
            if (on && Fire == null && Owner.FireClip != null)
            {
                Fire = Hull.gameObject.AddComponent<AudioSource>();
                Fire.clip = Owner.FireClip;
                Fire.loop = true;
                Fire.volume = 0.6f;
                Fire.spatialBlend = 1f;
                Fire.minDistance = 4f;
                Fire.maxDistance = 120f;
                Fire.Play();
            }
            else if (!on && Fire != null)
            {
                Object.Destroy(Fire);
                Fire = null;
            }
        }
    }
}
