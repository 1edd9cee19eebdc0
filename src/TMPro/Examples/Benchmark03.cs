/*
 * Spawns NumberOfNPC text objects at the origin in Start, each showing a yellow "@" at font size
 * 96. A SpawnType of 0 uses TextMeshPro components, and any other value uses the legacy TextMesh
 * with TheFont, which lets the two text systems be compared under the same load.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0f);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // This branch reads TheFont.material, so TheFont must be assigned in the
                    // inspector whenever SpawnType is not 0.
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0f);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;  // Assign the pre-loaded material to the Text Mesh renderer.
                    // The font is assigned after the renderer's material so that both come from
                    // the same TheFont asset.
                    textMesh.font = TheFont;        // Assign the pre-loaded font to the text mesh.

                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
