/*
 * Scatters copies of a dead worker's body parts over a set of pivot transforms as a death effect.
 * GenList picks which body regions to show: the head, plus enough others to match the pivot count.
 * Each GenerateParts overload clones the matching part renderers from the given animation script,
 * puts each clone on its own randomly chosen pivot and binds it to the worker. The Geburah and
 * wraith overloads also spawn blood and mist effects above the worker, while the tree overload
 * plays a sound and attaches a blood effect to every part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeadEffect
{
    public class BloodyTreeDeadScript : MonoBehaviour
    {
        /// <summary>
        /// Each pivot hosts at most one part per call, so the pivot count sets how many parts
        /// appear.
        /// </summary>
        public Transform[] Pivots;

        private const string effectSrc = "Effect/Creature/BloodyTree/TreeBloodEffect";
        private const string wraithBloodSrc = "Effect/Creature/BloodyTree/WraithBloodEffect";
        private const string wraithBloodyMyst = "Effect/Creature/BloodyTree/WraithBloodyMyst";
        private const string bloodyTreeSound = "creature/BloodyTree/MustSee_Tree";

        /// <summary>
        /// The values double as indices: GenList adds 1 to 5 as integers and casts them back.
        /// </summary>
        public enum GeneratbleRegion
        {
            HEAD = 0, BODY = 1, LEFTARM = 2, RIGHTARM = 3, LEFTLEG = 4, RIGHTLEG = 5
        }

        /// <summary>
        /// Starts from HEAD and the five other regions, removes random ones until Pivots.Length - 1
        /// remain, and returns those after the head in ascending order. With three pivots, removing
        /// 3, then 1, then 5 leaves 2 and 4, giving HEAD, LEFTARM, LEFTLEG. At least one region is
        /// removed per pass, so Pivots must hold 1 to 5 transforms for the loop to stop at the
        /// wanted count.
        /// </summary>
        public System.Collections.Generic.List<GeneratbleRegion> GenList()
        {
            var temp = new List<GeneratbleRegion>();
            temp.Add(GeneratbleRegion.HEAD);

            List<int> PlusRegions = new List<int>();
            for (int i = 1; i <= 5; i++)
            {
                PlusRegions.Add(i);
            }

            int count = 0;
            while (true)
            {
                PlusRegions.Remove(PlusRegions[UnityEngine.Random.Range(0, PlusRegions.Count)]);

                if (PlusRegions.Count == Pivots.Length - 1)
                {
                    break;
                }
                count++;
            }

            for (int i = 0; i < PlusRegions.Count; i++)
            {
                temp.Add((GeneratbleRegion)PlusRegions[i]);
            }

            return temp;
        }

        public void GenerateParts(GeburahCoreAnim geburah, WorkerModel worker, float scaleFactor = 1f)
        {
            List<GeneratbleRegion> sepList = GenList();

            // A working copy of the pivots; each chosen pivot is removed from it so no two parts
            // share one.
            var availablePVT = new System.Collections.Generic.List<Transform>(Pivots);

            GameObject first = Prefab.LoadPrefab(wraithBloodSrc);
            Vector3 worldPos = worker.GetCurrentViewPosition();
            // Both effects sit two movable-node scale units above the worker's view position, e.g.
            // 2.4 higher at scale 1.2.
            worldPos.y += 2 * worker.GetMovableNode().currentScale;
            first.transform.SetParent(EffectLayer.currentLayer.transform);
            first.transform.localPosition = worldPos;
            first.transform.localScale = Vector3.one;

            GameObject second = Prefab.LoadPrefab(wraithBloodyMyst);
            Vector3 secondPos = worker.GetCurrentViewPosition();
            secondPos.y += 2 * worker.GetMovableNode().currentScale;
            second.transform.SetParent(EffectLayer.currentLayer.transform);
            second.transform.localPosition = worldPos;
            second.transform.localScale = Vector3.one;

            foreach (var part in sepList)
            {
                var baseParts = geburah.GetPartRenderer(part);
                var chosenPVT = availablePVT[UnityEngine.Random.Range(0, availablePVT.Count)];

                availablePVT.Remove(chosenPVT);

                // Clones the animation's part so the animation's own renderer is left in place,
                // then works on the clone's renderer. FixRotation is turned off before the random
                // rotation below.
                GameObject obj = UnityEngine.Object.Instantiate(baseParts.gameObject);
                baseParts = obj.GetComponent<WorkerPartRenderer>();
                baseParts.FixRotation = false;
                obj.transform.SetParent(chosenPVT);

                // A random z between -1 and -0.002 in pivot space, plus a random spin, keeps the
                // parts from stacking identically; the z scale is flattened to 0.1.
                Vector3 pos = new Vector3(0f, 0f, UnityEngine.Random.Range(-0.002f, -1f));
                obj.transform.localPosition = pos;

                Vector3 scale = Vector3.one * scaleFactor;
                scale.z = 0.1f;
                obj.transform.localScale = scale;
                obj.transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));

                // The left arm and left leg are bound with the extra flag set to true; other
                // regions use the default.
                if (part == GeneratbleRegion.LEFTARM || part == GeneratbleRegion.LEFTLEG)
                {
                    baseParts.SetWorker(worker, true);
                }

                else
                {
                    baseParts.SetWorker(worker);
                }
            }
        }

        /// <summary>
        /// Same steps as the Geburah overload, taking part renderers from the wraith animation
        /// instead.
        /// </summary>
        public void GenerateParts(WraithAnim wraith, WorkerModel worker, float scaleFactor = 1f)
        {
            List<GeneratbleRegion> sepList = GenList();

            var availablePVT = new System.Collections.Generic.List<Transform>(Pivots);

            GameObject first = Prefab.LoadPrefab(wraithBloodSrc);
            Vector3 worldPos = worker.GetCurrentViewPosition();
            worldPos.y += 2 * worker.GetMovableNode().currentScale;
            first.transform.SetParent(EffectLayer.currentLayer.transform);
            first.transform.localPosition = worldPos;
            first.transform.localScale = Vector3.one;

            GameObject second = Prefab.LoadPrefab(wraithBloodyMyst);
            Vector3 secondPos = worker.GetCurrentViewPosition();
            secondPos.y += 2 * worker.GetMovableNode().currentScale;
            second.transform.SetParent(EffectLayer.currentLayer.transform);
            second.transform.localPosition = worldPos;
            second.transform.localScale = Vector3.one;

            foreach (var part in sepList)
            {
                var baseParts = wraith.GetPartRenderer(part);
                var chosenPVT = availablePVT[UnityEngine.Random.Range(0, availablePVT.Count)];

                availablePVT.Remove(chosenPVT);

                GameObject obj = UnityEngine.Object.Instantiate(baseParts.gameObject);
                baseParts = obj.GetComponent<WorkerPartRenderer>();
                baseParts.FixRotation = false;
                obj.transform.SetParent(chosenPVT);

                Vector3 pos = new Vector3(0f, 0f, UnityEngine.Random.Range(-0.002f, -1f));
                obj.transform.localPosition = pos;

                Vector3 scale = Vector3.one * scaleFactor;
                scale.z = 0.1f;
                obj.transform.localScale = scale;
                obj.transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));

                if (part == GeneratbleRegion.LEFTARM || part == GeneratbleRegion.LEFTLEG)
                {
                    baseParts.SetWorker(worker, true);
                }

                else
                {
                    baseParts.SetWorker(worker);
                }
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one plays the tree sound at this object and leaves
        /// FixRotation unchanged. It turns each part by the negated z component of its pivot's
        /// local rotation quaternion.
        /// </summary>
        public void GenerateParts(BloodyTreeAnim script, WorkerModel worker, float scaleFactor = 1f)
        {
            List<GeneratbleRegion> sepList = GenList();

            var availablePVT = new System.Collections.Generic.List<Transform>(Pivots);

            var audio = SoundEffectPlayer.Play(bloodyTreeSound, transform);

            foreach (var part in sepList)
            {
                var baseParts = script.GetPartRenderer(part);
                var chosenPVT = availablePVT[UnityEngine.Random.Range(0, availablePVT.Count)];

                availablePVT.Remove(chosenPVT);

                GameObject obj = UnityEngine.Object.Instantiate(baseParts.gameObject);
                baseParts = obj.GetComponent<WorkerPartRenderer>();
                obj.transform.SetParent(chosenPVT);

                Vector3 pos = new Vector3(0f, 0f, UnityEngine.Random.Range(-0.002f, -1f));
                obj.transform.localPosition = pos;

                Vector3 scale = Vector3.one * scaleFactor;
                scale.z = 0.1f;
                obj.transform.localScale = scale;
                obj.transform.localRotation = new Quaternion(0f, 0f, -chosenPVT.localRotation.z, 0f);

                if (part == GeneratbleRegion.LEFTARM || part == GeneratbleRegion.LEFTLEG)
                {
                    baseParts.SetWorker(worker, true);
                }

                else
                {
                    baseParts.SetWorker(worker);
                }

                // A blood effect is parented to each part, offset 0.001 in local z.
                GameObject temp = Prefab.LoadPrefab(effectSrc);
                temp.transform.SetParent(obj.transform);
                temp.transform.localPosition = new Vector3(0f, 0f, 0.001f);
                temp.transform.localScale = Vector3.one;
            }
        }
    }
}
