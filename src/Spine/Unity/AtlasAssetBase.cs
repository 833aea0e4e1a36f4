using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>Common base interface for Texture Atlas assets.</summary>
	/// Should be implemented for all atlas asset types used with <see cref="SkeletonRenderer"/>.
	/// Should be cleared on SkeletonDataAsset reset.
	public abstract class AtlasAssetBase : ScriptableObject {
		/// <summary>Gets the primary material to match to the SkeletonDataAsset for editor purposes.</summary>
		public abstract Material PrimaryMaterial { get; }
		/// <summary>
		/// Every material of this atlas. MaterialCount reports how many there are, and
		/// PrimaryMaterial is the one matched to the SkeletonDataAsset in the editor.
		/// </summary>
		public abstract IEnumerable<Material> Materials { get; }

		/// <summary>Returns the number of materials contained in</summary>
		public abstract int MaterialCount { get; }

		/// <summary>Gets a value indicating whether this instance is loaded.</summary>
		/// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
		public abstract bool IsLoaded { get; }

		/// <summary>Clear this instance.</summary>
		public abstract void Clear();
		/// <summary>return main atlas of this instance.</summary>
		public abstract Atlas GetAtlas();
	}
}
