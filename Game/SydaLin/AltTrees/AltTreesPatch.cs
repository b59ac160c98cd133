using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// A prototype used in a patch; isEnabled is false once its tree is found missing.
    /// </summary>
    public class AltTreePrototypes
    {
        public AltTree tree;
        public bool isEnabled;

        public AltTreePrototypes(AltTree tree)
        {
            this.tree = tree;
        }
    }

    /// <summary>
    /// One square of the forest grid (sizePatch wide) with its trees, kept in a data file in the
    /// AltTrees data folder: a line naming its prototype ids, then one line per tree.
    /// </summary>
    public class AltTreesPatch
    {
        public int stepX;
        public int stepY;
        public int altTreesId = -1;
        public bool draw = true;
        public AltTrees altTrees;
        public AltTreePrototypes[] prototypes = new AltTreePrototypes[0];
        public AltTreesTrees[] trees = new AltTreesTrees[0];
        public AltTreesTrees[] treesNoGroup = new AltTreesTrees[0];
        /// <summary>
        /// Trees moved into this patch before it was registered; AltTrees writes them in when it
        /// registers the patch.
        /// </summary>
        public List<AltTreesTrees> tempTrees = new List<AltTreesTrees>();
        public List<GameObject> rendersDebug;
        public Bounds bound;

        public AltTreesPatch(int _stepX, int _stepY)
        {
            stepX = _stepX;
            stepY = _stepY;
        }

        public Vector3 step
        {
            get { return new Vector3(stepX, 0, stepY); }
        }

        public string dataFile
        {
            get { return Path.Combine(altTrees.dataFolder, "patch_" + stepX + "_" + stepY + ".txt"); }
        }

        /// <summary>
        /// The inverse of AltTreesTrees.getPosWorld: a world position as a position inside this patch.
        /// </summary>
        public Vector3 getTreePosLocal(Vector3 pos, Vector3 jump, float sizePatch)
        {
            return pos + jump * sizePatch - step * sizePatch - altTrees.altTreesManager.jumpPos;
        }

        public AltTree getAltTreePrototype(int idPrototype)
        {
            for (int i = 0; i < prototypes.Length; i++)
                if (prototypes[i].tree != null && prototypes[i].tree.id == idPrototype)
                    return prototypes[i].tree;
            return null;
        }

        /// <summary>
        /// Adds the prototype to this patch when it is not there yet.
        /// </summary>
        public void checkTreePrototype(int idPrototype, AltTree tree)
        {
            if (tree == null || getAltTreePrototype(idPrototype) != null)
                return;
            List<AltTreePrototypes> list = new List<AltTreePrototypes>(prototypes);
            list.Add(new AltTreePrototypes(tree) { isEnabled = true });
            prototypes = list.ToArray();
        }

        public void recalculateBound()
        {
            bool first = true;
            foreach (AltTreesTrees[] list in new[] { trees, treesNoGroup })
            {
                if (list == null)
                    continue;
                foreach (AltTreesTrees t in list)
                {
                    if (t == null || !t.noNull)
                        continue;
                    if (first)
                        bound = new Bounds(t.pos, Vector3.zero);
                    else
                        bound.Encapsulate(t.pos);
                    first = false;
                }
            }
            if (first)
                bound = new Bounds();
        }

        /// <summary>
        /// Reads the patch's trees from its data file; prototype ids that the scene lacks become
        /// prototypes with no tree. A patch with no file has no trees.
        /// </summary>
        public void loadDataFile(AltTree[] scenePrototypes)
        {
            if (!File.Exists(dataFile))
                return;
            List<AltTreesTrees> group = new List<AltTreesTrees>(), noGroup = new List<AltTreesTrees>();
            List<AltTreePrototypes> protos = new List<AltTreePrototypes>(prototypes);
            foreach (string line in File.ReadAllLines(dataFile))
            {
                string[] w = line.Split(' ');
                if (w[0] == "prototypes")
                {
                    for (int i = 1; i < w.Length; i++)
                    {
                        int id = int.Parse(w[i]);
                        if (getAltTreePrototype(id) == null)
                            protos.Add(new AltTreePrototypes(System.Array.Find(scenePrototypes, p => p.id == id)));
                    }
                    prototypes = protos.ToArray();
                }
                else if (w[0] == "tree" || w[0] == "object")
                {
                    float[] f = new float[w.Length - 2];
                    for (int i = 0; i < f.Length; i++)
                        f[i] = float.Parse(w[i + 2], CultureInfo.InvariantCulture);
                    List<AltTreesTrees> target = w[0] == "tree" ? group : noGroup;
                    AltTreesTrees t = new AltTreesTrees(this, target.Count, int.Parse(w[1]), new Vector3(f[0], f[1], f[2]), f[3], f[4], f[5],
                        new Color(f[6], f[7], f[8], f[9]), new Color(f[10], f[11], f[12], f[13]));
                    target.Add(t);
                }
            }
            trees = group.ToArray();
            treesNoGroup = noGroup.ToArray();
            recalculateBound();
        }

        /// <summary>
        /// Applies a change to trees (or treesNoGroup when isObject): the first addedCount of added
        /// are appended, the removed ids are emptied, editedId (or -1) was edited in place. The
        /// data file is then written again with every tree that stands.
        /// </summary>
        public void EditDataFile(bool isObject, AltTreesTrees[] added, int addedCount, List<int> removed, int editedId)
        {
            AltTreesTrees[] list = isObject ? treesNoGroup : trees;
            if (removed != null)
                foreach (int id in removed)
                    list[id] = null;
            if (added != null && addedCount > 0)
            {
                int start = list.Length;
                System.Array.Resize(ref list, start + addedCount);
                for (int i = 0; i < addedCount; i++)
                {
                    list[start + i] = added[i];
                    added[i].idTree = start + i;
                    added[i].altTreesPatch = this;
                    added[i].altTreesId = altTreesId;
                }
            }
            if (isObject)
                treesNoGroup = list;
            else
                trees = list;
            writeDataFile();
        }

        void writeDataFile()
        {
            StringBuilder sb = new StringBuilder("prototypes");
            foreach (AltTreePrototypes p in prototypes)
                if (p.tree != null)
                    sb.Append(' ').Append(p.tree.id);
            sb.Append('\n');
            writeTrees(sb, "tree", trees);
            writeTrees(sb, "object", treesNoGroup);
            Directory.CreateDirectory(altTrees.dataFolder);
            File.WriteAllText(dataFile, sb.ToString());
        }

        static void writeTrees(StringBuilder sb, string kind, AltTreesTrees[] list)
        {
            if (list == null)
                return;
            foreach (AltTreesTrees t in list)
            {
                if (t == null || !t.noNull)
                    continue;
                float[] f = { t.pos.x, t.pos.y, t.pos.z, t.rotation, t.heightScale, t.widthScale, t.color.r, t.color.g, t.color.b, t.color.a,
                    t.colorBark.r, t.colorBark.g, t.colorBark.b, t.colorBark.a };
                sb.Append(kind).Append(' ').Append(t.idPrototype);
                foreach (float v in f)
                    sb.Append(' ').Append(v.ToString("R", CultureInfo.InvariantCulture));
                sb.Append('\n');
            }
        }
    }
}
