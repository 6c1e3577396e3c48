/*
 * Traces a shell ray through a vehicle's armour bodies and module volumes and records contacts,
 * module damage, hull damage and a final outcome in a TraceResult; SplashDamage separately rates
 * an HE blast against the nearest armour faces. Trace resets the result, stores the crit bonus in
 * a thread-static field, runs TraceInternal, then classifies the outcome from the recorded
 * contacts and flags. TraceInternal converts the ray to hull space, turns every intersection into
 * a distance-sorted event and walks those events. A ricochet calls TraceInternal again with a
 * reflected ray, sharing the remaining penetration and the distance budget by ref.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Traces a shell through a vehicle's armour model.
    /// TraceInternal pipeline:
    ///   intersect every body and module in hull space
    ///     → sort events by distance
    ///     → walk events (enter primary / spaced / module, exit primary)
    ///     → per plate: edge rule, thickness, normalization, ricochet, penetration.
    /// SplashDamage: HE splash against the nearest armour faces.
    /// </summary>
    public static class ShellTracer
    {
        /// <summary>
        /// Depth starts at 0, so at most three follow-up segments are traced; a fourth ricochet is
        /// still recorded and counted, but its reflected ray is not followed.
        /// </summary>
        const int MaxRicochets = 3;
        /// <summary>
        /// Lifts the ricochet's new origin off the plate along the blended normal, so the reflected
        /// ray starts outside the surface it just left.
        /// </summary>
        const float RicochetOffset = 0.003f; // 3 mm off the surface

        /// <summary>
        /// The declaration order is used as a tie-break in the event sort: at equal distance,
        /// primary entry comes first, then spaced entry, then module entry, then primary exit.
        /// </summary>
        private enum EventKind : byte { EnterPrimary, EnterSpaced, EnterModule, ExitPrimary }
        /// <summary>
        /// T is the distance from the current segment's origin. Body and Face index model.Bodies
        /// and its faces, and Module indexes model.Modules; fields that an event kind does not use
        /// stay 0.
        /// </summary>
        private struct Event
        {
            public float T;
            public EventKind Kind;
            public int Body;
            public int Face;
            public int Module;
        }

        /// <summary>
        /// The event and interval lists are per thread and reused across calls. ThreadStatic fields
        /// start null on each thread, so TraceInternal creates them lazily.
        /// </summary>
        [ThreadStatic] static List<Event> _events;
        /// <summary>
        /// Set once per Trace and read only when a module hit is rolled; it is forced to 0 for HE
        /// shells.
        /// </summary>
        [ThreadStatic] static float _critBonus;
        [ThreadStatic] static List<(float, float, int, int)> _intervals; // enter, exit, body, face

        /// <summary>
        /// Traces one shot and classifies its outcome.
        /// </summary>
        public static void Trace(
            ArmorModel model, in VehiclePose pose,
            Vector3 originWorld, Vector3 dirWorld, float maxDistance,
            ShellDef shell, float penetration, float damageRoll,
            ICombatRandom rng, TraceResult result, float critBonus = 0f)
        {
            // The result may be a reused scratch object (ShotPath reuses one for every probe), so
            // it is cleared before anything is added.
            result.Clear();
            _critBonus = shell.Kind == ShellKind.HE ? 0f : critBonus;
            // Infinity means "no armour touched yet". The first contact replaces it with an
            // absolute path distance, and later events beyond that distance are dropped, including
            // those in ricochet segments.
            float budgetEnd = float.PositiveInfinity;
            // penetration is a value parameter here, so the plates it is spent on never change the
            // caller's variable.
            TraceInternal(model, pose, originWorld, Vector3.Normalize(dirWorld), maxDistance,
                0f, shell, ref penetration, damageRoll, rng, result, ref budgetEnd, 0);

            // The first matching rule wins. A shot that passes spaced armour and is then stopped
            // by primary armour is NoPenetration. A ricochet counts as Ricochet only if no spaced
            // plate was stopped or pierced; otherwise the shot is HitSpacedOnly.
            if (result.Contacts.Count == 0) { result.Outcome = ShotOutcome.Miss; return; }
            if (result.PrimaryPenetrated) { result.Outcome = ShotOutcome.Penetration; return; }
            if (result.ExplosionPoint.HasValue) { result.Outcome = ShotOutcome.ExplosionOnArmor; return; }
            if (result.Contacts.Exists(c => c.Result == ContactResult.NoPenetration))
            { result.Outcome = ShotOutcome.NoPenetration; return; }
            if (result.Ricochets > 0 && !result.Contacts.Exists(c =>
                c.Result == ContactResult.SpacedStopped || c.Result == ContactResult.SpacedPenetrated))
            { result.Outcome = ShotOutcome.Ricochet; return; }
            result.Outcome = ShotOutcome.HitSpacedOnly;
        }

        /// <summary>
        /// distanceOffset is the path length already travelled before this segment, and maxDistance
        /// limits this segment from its own origin. Adding ev.T to the offset lets every segment
        /// compare against the same budgetEnd.
        /// </summary>
        private static void TraceInternal(ArmorModel model, in VehiclePose pose,
            Vector3 originWorld, Vector3 dirWorld, float maxDistance, float distanceOffset,
            ShellDef shell, ref float penetration, float damageRoll,
            ICombatRandom rng, TraceResult result, ref float budgetEnd, int depth)
        {
            VehicleLayout l = model.Layout;
            // The ray is moved to hull space once here; each body and module then maps it into its
            // own frame.
            Vector3 p0 = pose.WorldToHull(originWorld);
            Vector3 dn = Vector3.Normalize(pose.WorldDirToHull(dirWorld));

            var events = _events ?? (_events = new List<Event>());
            var intervals = _intervals ?? (_intervals = new List<(float, float, int, int)>());
            // Clearing here also wipes an outer recursion level's lists. That level has already
            // copied its events to an array and returns right after the recursive call.
            events.Clear(); intervals.Clear();

            for (int i = 0; i < model.Bodies.Count; i++)
            {
                ArmorBody b = model.Bodies[i];
                Vector3 o = pose.HullToFrame(l, b.Frame, p0);
                Vector3 d = pose.HullDirToFrame(b.Frame, dn);
                // Intersect yields entry distance and face (t0, f0) and exit distance and face
                // (t1, f1). A body entirely behind the origin, or starting past maxDistance, is
                // skipped.
                if (!b.Intersect(o, d, out float t0, out int f0, out float t1, out int f1))
                    continue;
                if (t1 < 0 || t0 > maxDistance) continue;
                // Primary bodies become intervals so they can be merged. Other bodies get only an
                // entry event, and only if the entry lies ahead of the origin and has a
                // non-negative face index, so an origin inside a spaced body adds nothing.
                if (b.Kind == ArmorKind.Primary)
                    intervals.Add((t0, t1, i, f0));
                else if (t0 >= 0 && f0 >= 0)
                    events.Add(new Event { T = t0, Kind = EventKind.EnterSpaced, Body = i, Face = f0 });
            }

            // merge overlapping primary intervals
            intervals.Sort((a, c) => a.Item1.CompareTo(c.Item1));
            // Merging keeps adjoining primary bodies from producing an exit and a fresh entry at
            // the seam. The merged interval keeps the first body's index and entry face; for
            // example, (1.0, 1.2, b0, f3) and (1.15, 1.5, b2, f1) become (1.0, 1.5, b0, f3).
            var merged = new List<(float, float, int, int)>();
            foreach (var iv in intervals)
            {
                if (merged.Count > 0 && iv.Item1 <= merged[merged.Count - 1].Item2 + 1e-6f)
                {
                    var last = merged[merged.Count - 1];
                    merged[merged.Count - 1] = (last.Item1, Math.Max(last.Item2, iv.Item2), last.Item3, last.Item4);
                }
                else merged.Add(iv);
            }
            foreach (var iv in merged)
            {
                // An entry event is added only when the interval starts ahead of the origin, but
                // an exit is always added (clamped to 0). When the origin is already inside the
                // hull, that exit is skipped because inHull is still false.
                if (iv.Item1 >= 0 && iv.Item4 >= 0)
                    events.Add(new Event { T = iv.Item1, Kind = EventKind.EnterPrimary, Body = iv.Item3, Face = iv.Item4 });
                events.Add(new Event { T = Math.Max(0, iv.Item2), Kind = EventKind.ExitPrimary, Body = iv.Item3 });
            }
            for (int i = 0; i < model.Modules.Count; i++)
            {
                ModuleVolume m = model.Modules[i];
                Vector3 o = pose.HullToFrame(l, m.Frame, p0);
                Vector3 d = pose.HullDirToFrame(m.Frame, dn);
                // Module entry is clamped to 0, so a module that contains the origin is reached at
                // once.
                if (m.Intersect(o, d, out float t0, out float t1) && t1 >= 0 && t0 <= maxDistance)
                    events.Add(new Event { T = Math.Max(0, t0), Kind = EventKind.EnterModule, Module = i });
            }
            events.Sort((a, c) =>
            {
                int cmp = a.T.CompareTo(c.T);
                return cmp != 0 ? cmp : ((byte)a.Kind).CompareTo((byte)c.Kind);
            });

            // inHull becomes true only after a primary plate is penetrated in this segment. Each
            // module is rolled at most once per segment.
            bool inHull = false;
            var damagedModules = new HashSet<int>();
            // The walk runs over a copy because a ricochet's recursive call clears and refills the
            // shared thread-static list.
            Event[] list = events.ToArray();
            for (int e = 0; e < list.Length; e++)
            {
                Event ev = list[e];
                float dist = distanceOffset + ev.T;
                // Events are sorted, so once one lies past the budget, all later ones do too.
                if (dist > budgetEnd) break;

                switch (ev.Kind)
                {
                    case EventKind.ExitPrimary:
                        // Leaving the hull after a penetration ends the trace. The shell never
                        // exits through the far side, and nothing beyond that point is walked.
                        if (!inHull) continue;
                        return;

                    case EventKind.EnterModule:
                        // Modules are rolled only while inside a hull penetrated in this segment.
                        if (!inHull || !result.PrimaryPenetrated) continue;
                        if (damagedModules.Contains(ev.Module)) continue;
                        damagedModules.Add(ev.Module);
                        {
                            ModuleVolume m = model.Modules[ev.Module];
                            // The hit succeeds when the roll is below HitChance plus the crit
                            // bonus. ShotPath.NoCrits always rolls 0.9999, which suppresses module
                            // hits unless chance plus bonus exceeds that value.
                            if (rng.Next01() >= CombatRules.HitChance(m.Kind, false) + _critBonus)
                                continue;
                            result.ModuleDamages.Add(new ModuleDamage
                            {
                                Kind = m.Kind, CrewIndex = m.CrewIndex,
                                Damage = shell.DamageModules * CombatRules.Roll(rng, CombatRules.DamageRandom)
                            });
                            // The module hit is also logged as a contact, with the module kind as
                            // its plate name.
                            result.Contacts.Add(new ShellContact
                            {
                                Result = ContactResult.ModuleHit,
                                HullPoint = p0 + dn * ev.T, PlateName = m.Kind.ToString()
                            });
                        }
                        continue;

                    case EventKind.EnterPrimary:
                    case EventKind.EnterSpaced:
                        {
                            // The edge rule below may take the face and normal from another body,
                            // but every kind check that follows (track, primary, gun module) uses
                            // this entered body.
                            ArmorBody body = model.Bodies[ev.Body];

                            // ---- spaced armour inside the hull is ignored ----
                            if (ev.Kind == EventKind.EnterSpaced && inHull)
                                continue;

                            // Any first contact starts the budget, including spaced armour and
                            // tracks. For example, if CalibersAfterContact were 10, a 100 mm shell
                            // first touching at 250 m would stop walking events past 251 m.
                            if (float.IsPositiveInfinity(budgetEnd))
                            {
                                budgetEnd = dist + CombatRules.CalibersAfterContact * shell.CaliberMm / 1000f;
                                result.FirstContactDistance = Math.Min(result.FirstContactDistance, dist);
                            }

                            Vector3 pointHull = p0 + dn * ev.T;

                            // ---- edge rule: pick the best-aligned face nearby ----
                            ChooseImpactFace(model, pose, ev.Body, ev.Face, pointHull, dn, shell.CaliberMm,
                                out int eb, out int ef, out bool edgeRule);
                            ArmorFace face = model.Bodies[eb].Faces[ef];
                            Vector3 normalHull = Vector3.Normalize(pose.FrameDirToHull(model.Bodies[eb].Frame, face.Normal));
                            float impactAngle = CombatRules.ImpactAngle(dn, normalHull);

                            // Tracks ignore angle: the normalized angle stays 0 and the effective
                            // armour equals the raw thickness.
                            bool applyAngle = body.Kind != ArmorKind.Track;

                            // ---- thickness (patches included) ----
                            float thickness = face.ThicknessAt(
                                pose.HullToFrame(l, model.Bodies[eb].Frame, pointHull), out string plateName, out bool inZone);

                            // Starts as true because NormalizedAngle assigns it only on the angled
                            // branch. Tracks pass it to Ricochets with surfaceMayRicochet false.
                            bool overmatched = true;
                            float normalized = applyAngle
                                ? CombatRules.NormalizedAngle(shell.Kind, shell.CaliberMm, thickness, impactAngle, out overmatched)
                                : 0f;
                            float effective = applyAngle ? CombatRules.EffectiveArmor(thickness, normalized) : thickness;

                            // PenetrationBefore records the value before this plate is paid for.
                            var contact = new ShellContact
                            {
                                HullPoint = pointHull, HullNormal = normalHull,
                                PlateName = plateName, Thickness = thickness, ImpactAngle = impactAngle,
                                NormalizedAngle = normalized, EffectiveArmor = effective,
                                PenetrationBefore = penetration, EdgeRuleApplied = edgeRule,
                                InZone = inZone
                            };

                            // Every track contact damages the track's linked module whatever the
                            // outcome, with no hit-chance roll; this applies to HE and ricochets
                            // too.
                            if (body.Kind == ArmorKind.Track)
                                result.ModuleDamages.Add(new ModuleDamage
                                {
                                    Kind = body.LinkedModule, CrewIndex = -1,
                                    Damage = shell.DamageModules * CombatRules.Roll(rng, CombatRules.DamageRandom)
                                });

                            // ---- HE (non ricochet) ----
                            if (shell.Kind == ShellKind.HE)
                            {
                                // HE pierces only primary armour, and a tie counts as a
                                // penetration. It then explodes 5 cm past the plate and ends the
                                // trace without spending penetration; any other HE contact
                                // detonates on the surface.
                                if (body.Kind == ArmorKind.Primary && penetration >= effective)
                                {
                                    contact.Result = ContactResult.Penetration;
                                    result.Contacts.Add(contact);
                                    result.PrimaryPenetrated = true;
                                    result.HpDamage = shell.Damage * damageRoll;
                                    ExplodeInside(model, pose, pointHull + dn * 0.05f, shell, rng, result);
                                    return;
                                }
                                contact.Result = ContactResult.Explosion;
                                result.Contacts.Add(contact);
                                // The world-space explosion point is what makes Trace classify the
                                // shot as ExplosionOnArmor.
                                result.ExplosionPoint = pose.HullToWorld(pointHull);
                                if (body.Kind == ArmorKind.GunModule && rng.Next01() < CombatRules.ChanceGun)
                                    result.ModuleDamages.Add(new ModuleDamage
                                    {
                                        Kind = ModuleKind.Gun, CrewIndex = -1,
                                        Damage = shell.DamageModules * CombatRules.Roll(rng, CombatRules.DamageRandom)
                                    });
                                return;
                            }

                            // ---- ricochet ----
                            bool surfaceMayRicochet = body.Kind != ArmorKind.Track;
                            if (CombatRules.Ricochets(shell.Kind, normalized, overmatched, surfaceMayRicochet))
                            {
                                contact.Result = ContactResult.Ricochet;
                                result.Contacts.Add(contact);
                                result.Ricochets++;
                                // The ricochet is recorded before the depth check, so Ricochets
                                // still counts it when its ray is not followed.
                                if (depth >= MaxRicochets) return;

                                // faceOut is the outward normal of the face actually struck, which
                                // can differ from the edge-rule normal. v mirrors dn about
                                // normalHull: dn = (0.8, 0, -0.6) on normal (0, 0, 1) gives (0.8,
                                // 0, 0.6). If v would still run into the struck face, it is
                                // mirrored again about faceOut.
                                Vector3 faceOut = Vector3.Normalize(pose.FrameDirToHull(body.Frame, body.Faces[ev.Face].Normal));
                                Vector3 v = dn - 2f * Vector3.Dot(dn, normalHull) * normalHull;
                                if (Vector3.Dot(v, faceOut) < 0.001f)
                                    v = v - 2f * Vector3.Dot(v, faceOut) * faceOut;
                                // The offset direction bisects both normals; TraceInternal takes
                                // world-space input, so the new origin and direction are converted
                                // back to world space.
                                Vector3 d2 = Vector3.Normalize(normalHull + faceOut);
                                Vector3 p2 = pose.HullToWorld(pointHull + d2 * RicochetOffset);
                                // The new segment may run only the remaining budget and resumes at
                                // path distance dist. It shares the leftover penetration and
                                // continues the walk, so this level returns.
                                TraceInternal(model, pose, p2, pose.HullDirToWorld(v),
                                    budgetEnd - dist, dist,
                                    shell, ref penetration, damageRoll, rng, result, ref budgetEnd, depth + 1);
                                return;
                            }

                            // ---- gun module hit ----
                            if (body.Kind == ArmorKind.GunModule && rng.Next01() < CombatRules.ChanceGun)
                                result.ModuleDamages.Add(new ModuleDamage
                                {
                                    Kind = ModuleKind.Gun, CrewIndex = -1,
                                    Damage = shell.DamageModules * CombatRules.Roll(rng, CombatRules.DamageRandom)
                                });

                            // Anything other than primary armour that stops the shell, including
                            // tracks and gun modules, is reported as SpacedStopped.
                            if (penetration < effective)
                            {
                                contact.Result = body.Kind == ArmorKind.Primary
                                    ? ContactResult.NoPenetration : ContactResult.SpacedStopped;
                                result.Contacts.Add(contact);
                                return;
                            }
                            // The reduced penetration carries on to later plates and, through ref,
                            // to any ricochet segment.
                            penetration -= effective;
                            if (body.Kind == ArmorKind.Primary)
                            {
                                contact.Result = ContactResult.Penetration;
                                inHull = true;
                                // Hull damage is set only on the first primary penetration, even
                                // if later segments penetrate again.
                                if (!result.PrimaryPenetrated)
                                {
                                    result.PrimaryPenetrated = true;
                                    result.HpDamage = shell.Damage * damageRoll;
                                }
                            }
                            else
                            {
                                contact.Result = ContactResult.SpacedPenetrated;
                            }
                            result.Contacts.Add(contact);
                        }
                        // A penetrated plate lets the walk continue to the next event.
                        break;
                }
            }
        }

        /// <summary>
        /// Edge rule: near the impact point, picks the face the shot meets most squarely —
        /// among all primary bodies when a primary body was hit, otherwise among the hit body's own faces.
        /// Faces of a primary body that lie buried inside another primary body are skipped.
        /// </summary>
        private static void ChooseImpactFace(ArmorModel model, in VehiclePose pose, int body, int face,
            Vector3 pointHull, Vector3 dirHull, float caliberMm,
            out int chosenBody, out int chosenFace, out bool edgeRuleApplied)
        {
            // The struck face is the default. edgeRuleApplied becomes true only if a different
            // face wins.
            chosenBody = body; chosenFace = face; edgeRuleApplied = false;
            float tol = CombatRules.EdgeTolerance(caliberMm);
            VehicleLayout l = model.Layout;
            bool onPrimary = model.Bodies[body].Kind == ArmorKind.Primary;

            int bestBody = body, bestFace = face;
            Vector3 origNormal = pose.FrameDirToHull(model.Bodies[body].Frame, model.Bodies[body].Faces[face].Normal);
            // Alignment is the negated dot product of the shot direction and the face normal.
            // Higher means more head-on, and 0 or less means the face points away from the shot.
            float bestAlignment = -Vector3.Dot(dirHull, origNormal);

            for (int bi = 0; bi < model.Bodies.Count; bi++)
            {
                ArmorBody b = model.Bodies[bi];
                // On primary armour every primary body is a candidate; otherwise only the struck
                // body is.
                if (onPrimary ? b.Kind != ArmorKind.Primary : bi != body) continue;
                Vector3 p = pose.HullToFrame(l, b.Frame, pointHull);
                if (!b.Contains(p, tol)) continue;
                Vector3 d = pose.HullDirToFrame(b.Frame, dirHull);
                for (int fi = 0; fi < b.Faces.Length; fi++)
                {
                    if (bi == body && fi == face) continue;
                    ArmorFace f = b.Faces[fi];
                    float alignment = -Vector3.Dot(d, f.Normal);
                    if (alignment <= 0) continue;
                    // A candidate face must lie within the calibre-based tolerance of the impact
                    // point.
                    if (Math.Abs(f.SignedDistance(p)) > tol) continue;
                    // skip points buried inside another primary body
                    if (onPrimary && InsideOtherPrimary(model, pose, bi, pointHull, tol * 0.5f)) continue;
                    // A candidate must beat the best alignment by more than 1e-4, so near-ties
                    // keep the face that was struck.
                    if (alignment > bestAlignment + 1e-4f)
                    {
                        bestAlignment = alignment;
                        bestBody = bi; bestFace = fi;
                    }
                }
            }
            if (bestBody != body || bestFace != face)
            {
                chosenBody = bestBody; chosenFace = bestFace; edgeRuleApplied = true;
            }
        }

        /// <summary>
        /// Whether the point lies deeper than <paramref name="depth"/> inside a primary body other than <paramref name="except"/>.
        /// </summary>
        private static bool InsideOtherPrimary(ArmorModel model, in VehiclePose pose, int except, Vector3 pointHull, float depth)
        {
            for (int i = 0; i < model.Bodies.Count; i++)
            {
                ArmorBody b = model.Bodies[i];
                if (i == except || b.Kind != ArmorKind.Primary) continue;
                // The negative margin makes Contains accept only points deeper than depth inside
                // the body.
                if (b.Contains(pose.HullToFrame(model.Layout, b.Frame, pointHull), -depth)) return true;
            }
            return false;
        }

        /// <summary>
        /// Explosion inside the hull: modules within the radius may be damaged,
        /// the damage falling off with distance.
        /// </summary>
        private static void ExplodeInside(ArmorModel model, in VehiclePose pose, Vector3 pointHull,
            ShellDef shell, ICombatRandom rng, TraceResult result)
        {
            // The radius is at least 0.5 even when the shell defines none. The crit bonus is not
            // used here.
            float radius = Math.Max(0.5f, shell.ExplosionRadius);
            foreach (ModuleVolume m in model.Modules)
            {
                // Distance is measured to the module centre. Damage falls off linearly, so a
                // module 0.25 from the blast with radius 0.5 takes half damage.
                float dist = (pose.FrameToHull(model.Layout, m.Frame, m.Center) - pointHull).Length();
                if (dist > radius) continue;
                if (rng.Next01() >= CombatRules.HitChance(m.Kind, true))
                    continue;
                result.ModuleDamages.Add(new ModuleDamage
                {
                    Kind = m.Kind, CrewIndex = m.CrewIndex,
                    Damage = shell.DamageModules * (1f - dist / radius) * CombatRules.Roll(rng, CombatRules.DamageRandom),
                    FromExplosion = true
                });
            }
        }

        /// <summary>
        /// HE splash: checks every face within the explosion radius —
        /// primary armour (skipping points buried in another primary body, patches included)
        /// and tracks. Returns the highest hull damage.
        /// </summary>
        public static float SplashDamage(ArmorModel model, in VehiclePose pose,
            Vector3 explosionWorld, ShellDef shell, float damageRoll, bool spallLiner,
            List<ModuleDamage> trackDamages, ICombatRandom rng)
        {
            float radius = shell.ExplosionRadius;
            // A shell without a blast radius does no splash. The sphere test rejects blasts
            // farther from the hull origin than the bounding radius plus the blast radius.
            if (radius <= 0) return 0f;
            Vector3 pointHull = pose.WorldToHull(explosionWorld);
            if (pointHull.Length() > model.BoundingRadius + radius) return 0f;

            float maxDmg = 0f;
            float fullDamage = shell.Damage * damageRoll;
            foreach (ArmorBody body in model.Bodies)
            {
                Vector3 p = pose.HullToFrame(model.Layout, body.Frame, pointHull);
                foreach (ArmorFace face in body.Faces)
                {
                    // Distances are measured in the body's frame to the nearest point on each
                    // face.
                    Vector3 closest = ArmorBody.ClosestPointOnFace(face, p);
                    float dist = (closest - p).Length();
                    if (dist >= radius) continue;

                    if (body.Kind == ArmorKind.Primary)
                    {
                        Vector3 chipHull = pose.FrameToHull(model.Layout, body.Frame, closest);
                        // Face points buried more than 1 cm inside another primary body are
                        // skipped.
                        if (InsideOtherPrimary(model, pose, model.Bodies.IndexOf(body), chipHull, 0.01f)) continue;
                        // The result is the largest value from any single face or patch, not a
                        // sum.
                        maxDmg = Math.Max(maxDmg, CombatRules.HeSplashDamage(fullDamage, dist, radius, face.Thickness, spallLiner));
                        // patches on the face are checked too
                        if (face.Patches != null)
                            foreach (ArmorPatch patch in face.Patches)
                            {
                                // Patches are reached only when their face passed the buried check
                                // above.
                                float d2 = (ArmorBody.ClosestPointOnPolygon(patch.Polygon, patch.Normal, p) - p).Length();
                                if (d2 < radius)
                                    maxDmg = Math.Max(maxDmg, CombatRules.HeSplashDamage(fullDamage, d2, radius, patch.Thickness, spallLiner));
                            }
                    }
                    else if (body.Kind == ArmorKind.Track && trackDamages != null)
                    {
                        // Each linked track module is damaged at most once, counting entries
                        // already in the list. Spaced armour and other non-track kinds add
                        // nothing, and a null list skips tracks.
                        if (!trackDamages.Exists(t => t.Kind == body.LinkedModule))
                            trackDamages.Add(new ModuleDamage
                            {
                                Kind = body.LinkedModule, CrewIndex = -1,
                                Damage = shell.DamageModules * (1f - dist / radius) * CombatRules.Roll(rng, CombatRules.DamageRandom),
                                FromExplosion = true
                            });
                    }
                }
            }
            return maxDmg;
        }
    }
}
