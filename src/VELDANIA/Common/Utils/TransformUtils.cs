/*
 * Searches a transform hierarchy by name and returns the first match; the starting transform
 * itself is never compared.
 */
using UnityEngine;

namespace VELDANIA.Common.Utils
{
    public static class TransformUtils
    {
        /// <summary>
        /// Search order is direct children via Find, then each child's children, then a recursive
        /// search from every grandchild, which covers depth three and below. It returns null when
        /// nothing matches. Example: a match at depth four is found inside the recursive call on
        /// its grandchild ancestor, in that call's child loop.
        /// </summary>
        public static Transform GetTransformRecursive(this Transform parent, string name)
        {
            Transform tran_result = parent.Find(name);
            if (tran_result != null)
            {
                return tran_result;
            }

            // tim kiem 1 cap
            for (int idxChild = 0; idxChild < parent.childCount; idxChild++)
            {
                tran_result = parent.GetChild(idxChild).Find(name);
                if (tran_result != null)
                {
                    return tran_result;
                }
            }

            for (int idxChild = 0; idxChild < parent.childCount; idxChild++)
            {
                for (int idxChild1 = 0; idxChild1 < parent.GetChild(idxChild).childCount; idxChild1++)
                {
                    tran_result = GetTransformRecursive(parent.GetChild(idxChild).GetChild(idxChild1), name);
                    if (tran_result != null)
                    {
                        return tran_result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A plain static method, not an extension, that wraps the search and returns the match's
        /// GameObject or null.
        /// </summary>
        public static GameObject GetGameObjectRecursive(Transform parent, string name)
        {
            Transform tran_result = GetTransformRecursive(parent, name);
            if (tran_result != null)
            {
                return tran_result.gameObject;
            }

            return null;
        }
    }
}
