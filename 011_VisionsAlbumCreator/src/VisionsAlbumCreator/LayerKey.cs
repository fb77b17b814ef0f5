using System;
using Dranefen.PluginsInterface.AutoDesigner;

namespace VisionsAlbumCreator {
	/// <summary>
	/// Cache key made of a layer's identity and the exact scale it was rendered at.
	/// </summary>
	internal sealed class LayerKey :
		IEquatable<LayerKey> {

		private Layer layer;

		private double scale;

		public LayerKey(Layer h, double w) {
			SetLayer(h);
			SetScale(w);
		}

		public Layer GetLayer() {
			return layer;
		}

		private void SetLayer(Layer h) {
			layer = h;
		}

		public double GetScale() {
			return scale;
		}

		private void SetScale(double h) {
			scale = h;
		}

		public bool Equals(LayerKey h) {

			if (Object.ReferenceEquals(h, null)) {
				return false;
			}

			// Layers match by reference, not Equals. Scales must be bit-equal doubles, so 0.5 and
			// a computed 0.4999999 are different keys.
			return ReferenceEquals(GetLayer(), h.GetLayer()) && (GetScale() == h.GetScale());
		}

		public override bool Equals(object h) {

			return Equals(h as LayerKey);
		}

		public static bool operator !=(LayerKey h, LayerKey w) {

			bool x = Object.ReferenceEquals(h, null);
			bool y = Object.ReferenceEquals(w, null);
			if (x || y) {
				// Null keys equal each other only when both are null.
				return (x != y);
			}

			return (!ReferenceEquals(h.GetLayer(), w.GetLayer()) || (h.GetScale() != w.GetScale()));
		}

		public static bool operator ==(LayerKey h, LayerKey w) {

			bool x = Object.ReferenceEquals(h, null);
			bool y = Object.ReferenceEquals(w, null);
			if (x || y) {
				return (x == y);
			}

			return ReferenceEquals(h.GetLayer(), w.GetLayer()) && (h.GetScale() == w.GetScale());
		}

		public override int GetHashCode() {

			// A null layer throws here.
			return 
				((object)GetLayer())
				.GetHashCode() + (GetScale().GetHashCode() / 2);
		}
	}
}
