using System.Collections.Generic;
using UnityEngine;

namespace SydaLin.AltTrees
{
	public partial class AltTreesManager : MonoBehaviour
	{
		/// <summary>
		/// Adds a tree of each position's prototype to patch idAltTree. Rotation, height and width
		/// are taken as given or, where their flag asks, at random: a random rotation from 0 to 360,
		/// a random height or width within randomRange of the one given; lockWidthToHeight makes the
		/// width the height. A random hue keeps the colour and takes a random strength up to the
		/// given alpha. The trees are written to the patch's data file and, with isDraw, handed to
		/// its quads at once.
		/// </summary>
		public void addTrees(AddTreesPositionsStruct[] positions, int idAltTree, bool isRandomRotation, bool isRandomHeight, float height, float rotation, bool isRandomWidth, bool lockWidthToHeight, float width, float randomRange, Color hueLeaves, Color hueBark, bool isRandomHueLeaves, bool isRandomHueBark, bool isDraw)
		{
			AltTreesPatch patch = patches[idAltTree];
			List<AltTreesTrees> group = new List<AltTreesTrees>();
			List<AltTreesTrees> noGroup = new List<AltTreesTrees>();
			for (int i = 0; i < positions.Length; i++)
			{
				AltTree tree = positions[i].altTree;
				patch.checkTreePrototype(tree.id, tree);
				addInitObjPool(tree);
				float h = isRandomHeight ? height + (Random.value * 2f - 1f) * randomRange : height;
				float w = lockWidthToHeight ? h : (isRandomWidth ? width + (Random.value * 2f - 1f) * randomRange : width);
				float r = isRandomRotation ? Random.value * 360f : rotation;
				Color leaves = hueLeaves, bark = hueBark;
				if (isRandomHueLeaves)
					leaves.a = Random.value * hueLeaves.a;
				if (isRandomHueBark)
					bark.a = Random.value * hueBark.a;
				AltTreesTrees att = new AltTreesTrees(patch, 0, tree.id, patch.getTreePosLocal(positions[i].pos, jump, altTreesMain.altTreesManagerData.sizePatch), r, h, w, leaves, bark);
				att.idPrototypeIndex = getPrototypeIndex(tree.id);
				(tree.isObject ? noGroup : group).Add(att);
			}
			patch.EditDataFile(false, group.ToArray(), group.Count, null, -1);
			patch.EditDataFile(true, noGroup.ToArray(), noGroup.Count, null, -1);
			if (isDraw)
			{
				foreach (AltTreesTrees att in group)
					quads[idAltTree].checkTreesAdd(att.getPosWorld().x, att.getPosWorld().z, att, idAltTree, true);
				foreach (AltTreesTrees att in noGroup)
					quads[idAltTree].checkTreesAdd(att.getPosWorld().x, att.getPosWorld().z, att, idAltTree, false);
				quads[idAltTree].goUpdateTrees();
			}
			patch.recalculateBound();
		}

		/// <summary>
		/// Makes a new tree of the patch from tree idTree (of trees when isGroup, else of
		/// treesNoGroup) standing where go stands, with go as its object; it is written to the data
		/// file.
		/// </summary>
		public AltTreesTrees copyTree(int patchID, int idTree, GameObject go, bool isGroup)
		{
			AltTreesPatch patch = patches[patchID];
			AltTreesTrees source = isGroup ? patch.trees[idTree] : patch.treesNoGroup[idTree];
			Transform t = go.transform;
			AltTreesTrees copy = new AltTreesTrees(patch, 0, source.idPrototype, patch.getTreePosLocal(t.position, jump, altTreesMain.altTreesManagerData.sizePatch),
				t.localRotation.eulerAngles.y, t.localScale.y, t.localScale.x, source.color, source.colorBark);
			copy.idPrototypeIndex = source.idPrototypeIndex;
			copy.goMesh = go;
			copy.currentLOD = source.currentLOD;
			patch.EditDataFile(!isGroup, new AltTreesTrees[] { copy }, 1, null, -1);
			treesList[go] = copy;
			return copy;
		}
	}
}
