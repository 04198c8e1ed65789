/*
 * Scatters Total instances of Prefab under the child named Container at start. Each one gets a
 * random position and a random colour from a fixed palette.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Examples.Colors
{
    /// <summary>
    /// Script to instantiate circles at start from Prefab.
    /// </summary>
    public class Colors : MonoBehaviour
    {
        /// <summary>
        /// Prefab to instantiate from.
        /// </summary>
        public Transform Prefab;

        /// <summary>
        /// Number of circles to instantiate.
        /// </summary>
        public int Total = 10;

        /// <summary>
        /// The palette has nine colours. Random.Range with int arguments excludes the upper bound
        /// colors.Count, so every picked index is valid.
        /// </summary>
        private List<Color> colors = new List<Color>
            {
                Color.blue,
                Color.cyan,
                Color.gray,
                Color.green,
                Color.magenta,
                Color.red,
                Color.white,
                Color.yellow,
                Color.black,
            };

        private void Start()
        {
            var parent = transform.Find("Container");

            for (var i = 0; i < Total; i++)
            {
                var t = Instantiate(Prefab);
                t.SetParent(parent);
                // Integer Random.Range gives values from -100 to 99 on each axis.
                t.localPosition = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0);
                // .material gives each circle its own material instance, so setting one circle's
                // colour does not change the others.
                t.GetComponent<Renderer>().material.color = colors[Random.Range(0, colors.Count)];
            }
        }
    }
}
