/*
 * Play reads the master volume, gets the named clip and plays it on the next voice in a rotating
 * pool. Clips are synthesized on first request and cached by name, and the voices are created on
 * the first call that gets past the volume and clip checks. An unknown name yields no clip, so
 * nothing plays. Any exception is logged and swallowed, so a sound can never break the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Sound effects, generated in code: thumps, whooshes, slashes, beams and jingles, with no audio
    // asset files to ship. A small pool of voices overlaps freely, and a master volume of zero
    // silences the lot.
    public static class Sfx
    {
        /// <summary>
        /// Samples per second; every generator sizes its buffer as length times Rate, e.g. the 0.2
        /// s slash gets 8820 samples.
        /// </summary>
        const int Rate = 44100;
        /// <summary>
        /// Holds each generated clip, so a name is synthesized only once per process.
        /// </summary>
        static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        static AudioSource[] voices;
        /// <summary>
        /// Index of the voice the next sound will use; it wraps back to 0 after the last voice.
        /// </summary>
        static int next;
        /// <summary>
        /// A fixed seed gives the same noise sequence every run, but each clip's noise also depends
        /// on which clips were generated before it.
        /// </summary>
        static readonly System.Random rnd = new System.Random(7);

        public static void Play(string name, float volume = 1f, float pitch = 1f)
        {
            try
            {
                // Falls back to 0.6 when the config entry is missing.
                float master = HeroConfig.Volume != null ? HeroConfig.Volume.Value : 0.6f;
                // Returning here skips building clips and voices entirely while muted.
                if (master <= 0f) return;
                AudioClip clip = Clip(name);
                if (clip == null) return;
                if (voices == null) MakeVoices();
                AudioSource voice = voices[next];
                // With 12 voices, the sound after index 11 goes back to index 0, reusing the
                // oldest voice.
                next = (next + 1) % voices.Length;
                voice.pitch = pitch;
                // The product is clamped, e.g. volume 2 with master 0.6 gives 1.2, played at 1.
                voice.PlayOneShot(clip, Mathf.Clamp01(volume * master));
            }
            catch (Exception e) { Debug.Log("[Crossover] sound " + name + " failed: " + e.Message); }
        }

        static void MakeVoices()
        {
            GameObject holder = new GameObject("CrossoverSfx");
            // Keeps the holder across scene loads, since the static array would otherwise keep
            // references to destroyed sources.
            UnityEngine.Object.DontDestroyOnLoad(holder);
            voices = new AudioSource[12];
            for (int i = 0; i < voices.Length; i++)
            {
                voices[i] = holder.AddComponent<AudioSource>();
                voices[i].playOnAwake = false;
                // Fully 2D, so the holder's position has no effect on loudness.
                voices[i].spatialBlend = 0f;
            }
        }

        static AudioClip Clip(string name)
        {
            if (clips.TryGetValue(name, out AudioClip existing)) return existing;
            float[] data;
            switch (name)
            {
                case "punch": data = Punch(0.09f, 90f, 0.7f); break;
                case "heavy": data = Punch(0.22f, 60f, 1.0f); break;
                case "slash": data = Slash(); break;
                case "whoosh": data = Whoosh(0.28f); break;
                case "cast": data = Sweep(0.18f, 420f, 980f, 0.35f); break;
                case "beam": data = BeamSound(); break;
                case "zap": data = Zap(); break;
                case "boom": data = Boom(); break;
                case "chime": data = Chime(); break;
                case "hum": data = Hum(); break;
                case "powerup": data = PowerUp(); break;
                case "awaken": data = Awaken(); break;
                // Unknown names are not cached; Play sees null and stays silent.
                default: return null;
            }
            // A mono clip, not streamed, whose length is given in samples.
            var clip = AudioClip.Create("crossover_" + name, data.Length, 1, Rate, false);
            clip.SetData(data, 0);
            clips[name] = clip;
            return clip;
        }

        /// <summary>
        /// Uniform noise in [-1, 1).
        /// </summary>
        static float Noise() { return (float)(rnd.NextDouble() * 2 - 1); }

        // A sine thump that falls in pitch, with a short click of noise for the impact.
        static float[] Punch(float length, float thump, float amp)
        {
            int n = (int)(length * Rate);
            float[] data = new float[n];
            double phase = 0;
            for (int i = 0; i < n; i++)
            {
                // t runs from 0 to 1 over the clip, whatever its length.
                float t = (float)i / Rate / length;
                float env = Mathf.Exp(-t * 6.0f);
                // Phase is accumulated so the falling pitch has no jumps; frequency goes from 1.6
                // to 0.8 times thump, e.g. 144 Hz down to 72 Hz for "punch".
                phase += 2 * Math.PI * thump * (1.6f - t * 0.8f) / Rate;
                // The noise click decays with exp(-22t), far faster than the exp(-6t) thump, so it
                // is heard only at the start.
                data[i] = amp * (0.75f * (float)Math.Sin(phase) * env + 0.45f * Noise() * Mathf.Exp(-t * 22f));
            }
            return data;
        }

        // Filtered white noise, swelling fast and dying: the sound of a blade.
        static float[] Slash()
        {
            float length = 0.2f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            float low = 0, prev = 0;
            for (int i = 0; i < n; i++)
            {
                float t = (float)i / Rate, p = (float)i / n;
                float noise = Noise();
                // This update keeps the change between successive noise samples and decays the
                // rest, removing the slow part of the noise and leaving a bright hiss.
                low = 0.85f * (low + noise - prev);
                prev = noise;
                // The envelope reaches full level at p = 0.04, then decays as exp(-7p).
                float env = Mathf.Min(1f, p * 25f) * Mathf.Exp(-p * 7f);
                data[i] = env * (low * 0.55f + (float)Math.Sin(2 * Math.PI * 3100 * t) * 0.12f * Mathf.Exp(-p * 10f));
            }
            return data;
        }

        static float[] Whoosh(float length)
        {
            int n = (int)(length * Rate);
            float[] data = new float[n];
            float low = 0;
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                // The smoothing coefficient goes from 0.02 at both ends to 0.25 in the middle, so
                // the noise is brightest at its loudest point.
                float filter = Mathf.Lerp(0.02f, 0.25f, Mathf.Sin(p * Mathf.PI));
                low += (Noise() - low) * filter;
                data[i] = low * Mathf.Sin(p * Mathf.PI) * 1.4f;
            }
            return data;
        }

        static float[] Sweep(float length, float from, float to, float amp)
        {
            int n = (int)(length * Rate);
            float[] data = new float[n];
            double phase = 0;
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                // Squaring p makes the sweep slow at first; for "cast", halfway through it is at
                // 420 + 560 × 0.25 = 560 Hz.
                phase += 2 * Math.PI * Mathf.Lerp(from, to, p * p) / Rate;
                float env = Mathf.Min(1f, p * 20f) * (1f - p);
                // The second partial at 2.01 times the phase is slightly off the octave, which
                // gives a faint beating.
                data[i] = amp * env * ((float)Math.Sin(phase) * 0.7f + (float)Math.Sin(phase * 2.01) * 0.3f);
            }
            return data;
        }

        // A heavy, buzzing tone with a noisy edge.
        static float[] BeamSound()
        {
            float length = 0.8f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            double phase = 0;
            float low = 0;
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                // The square root makes the pitch climb quickly early on and then settle toward
                // 220 Hz.
                phase += 2 * Math.PI * Mathf.Lerp(140f, 220f, Mathf.Sqrt(p)) / Rate;
                low += (Noise() - low) * 0.2f;
                float env = Mathf.Min(1f, p * 15f) * Mathf.Pow(1f - p, 1.2f);
                // Only the odd harmonics 1, 3 and 5 are used, which gives the buzz.
                float tone = (float)Math.Sin(phase) + 0.5f * (float)Math.Sin(phase * 3) + 0.25f * (float)Math.Sin(phase * 5);
                data[i] = env * (tone * 0.35f + low * 0.6f);
            }
            return data;
        }

        // A crackling arc.
        static float[] Zap()
        {
            float length = 0.45f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                // Each sample has a 0.08 × (1 − p) chance of a crackle, so crackles thin out
                // toward the end.
                float crackle = rnd.NextDouble() < 0.08 * (1f - p) ? Noise() * 2f : 0f;
                data[i] = Noise() * Mathf.Exp(-p * 18f) * 0.9f + crackle * 0.5f;
                // A crackle plus the noise can exceed the sample range, so the sum is clamped.
                data[i] = Mathf.Clamp(data[i], -1f, 1f);
            }
            return data;
        }

        static float[] Boom()
        {
            float length = 0.9f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            float low = 0;
            double phase = 0;
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                // The smoothing falls from 0.5 to 0.03, so the rumble darkens as it fades.
                low += (Noise() - low) * Mathf.Lerp(0.5f, 0.03f, p);
                phase += 2 * Math.PI * Mathf.Lerp(70f, 35f, p) / Rate;
                data[i] = (low * 1.2f + (float)Math.Sin(phase) * 0.6f) * Mathf.Exp(-p * 4.5f);
            }
            return data;
        }

        // Clear high bells, one after another.
        static float[] Chime()
        {
            float length = 0.6f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            float[] notes = { 660, 880, 1320 };
            for (int v = 0; v < notes.Length; v++)
            {
                // The notes start 0.08 s apart, at samples 0, 3528 and 7056.
                int start = (int)(v * 0.08f * Rate);
                for (int i = start; i < n; i++)
                {
                    float t = (float)(i - start) / Rate;
                    // Notes add on top of each other; at 0.25 each, three overlapping notes stay
                    // within 0.75.
                    data[i] += (float)Math.Sin(2 * Math.PI * notes[v] * t) * Mathf.Exp(-t * 5f) * 0.25f;
                }
            }
            return data;
        }

        // A low charging drone over its whole length.
        static float[] Hum()
        {
            float length = 0.55f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            for (int i = 0; i < n; i++)
            {
                float t = (float)i / Rate, p = (float)i / n;
                float env = Mathf.Min(1f, p * 10f) * (1f - p);
                // A 220 Hz tone whose level wobbles 9 times a second between 0.4 and 1.0 of its
                // peak.
                data[i] = env * 0.4f * (float)Math.Sin(2 * Math.PI * 220f * t) *
                          (0.7f + 0.3f * Mathf.Sin(t * 2f * Mathf.PI * 9f));
            }
            return data;
        }

        // A rising swell that fades out at the end.
        static float[] PowerUp()
        {
            float length = 0.9f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            double phase = 0;
            float noisePhase = 0;
            for (int i = 0; i < n; i++)
            {
                float p = (float)i / n;
                phase += 2 * Math.PI * Mathf.Lerp(60f, 320f, p * p) / Rate;
                noisePhase += (Noise() - noisePhase) * Mathf.Lerp(0.03f, 0.3f, p);
                // The envelope reaches full level by p ≈ 0.17, holds, then fades linearly over the
                // last 20%, e.g. 0.5 at p = 0.9.
                float env = Mathf.Min(1f, p * 6f) * (p < 0.8f ? 1f : (1f - p) / 0.2f);
                data[i] = env * ((float)Math.Sin(phase) * 0.45f + noisePhase * 0.7f);
            }
            return data;
        }

        // A soft breath swelling behind a deep pulse.
        static float[] Awaken()
        {
            float length = 1.2f;
            int n = (int)(length * Rate);
            float[] data = new float[n];
            float low = 0;
            for (int i = 0; i < n; i++)
            {
                float t = (float)i / Rate, p = (float)i / n;
                low += (Noise() - low) * 0.02f;
                // A half sine, starting and ending at zero, spanning the whole 1.2 s.
                float env = Mathf.Sin(p * Mathf.PI);
                // The two upper tones grow linearly with p, so they come in late.
                float air = ((float)Math.Sin(2 * Math.PI * 392 * t) + (float)Math.Sin(2 * Math.PI * 587 * t)) * 0.1f * p;
                data[i] = env * (low * 2f + (float)Math.Sin(2 * Math.PI * 55 * t) * 0.3f + air);
            }
            return data;
        }
    }
}
