/*
 * Cache key pairing a layer with a render scale. Two keys are equal only when they hold the very
 * same Layer instance, compared by reference, and exactly equal doubles. For example, scales 0.5
 * and 0.5000001 give different keys.
 */
using System;
using Dranefen.PluginsInterface.AutoDesigner;

namespace VisionsAlbumCreator {
	internal sealed class LayerKey :
		IEquatable<LayerKey> {

		private Layer layer;

		private double scale;

		public LayerKey(Layer layer, double scale) {
			SetLayer(layer);
			SetScale(scale);
		}

		public Layer GetLayer() {
			return layer;
		}

		private void SetLayer(Layer value) {
			layer = value;
		}

		public double GetScale() {
			return scale;
		}

		private void SetScale(double value) {
			scale = value;
		}

		public bool Equals(LayerKey other) {

			if (Object.ReferenceEquals(other, null)) {
				return false;
			}

			// Reference comparison ignores any Equals override on Layer, so a copy of a layer
			// never matches.
			return ReferenceEquals(GetLayer(), other.GetLayer()) && (GetScale() == other.GetScale());
		}

		public override bool Equals(object obj) {

			return Equals(obj as LayerKey);
		}

		public static bool operator !=(LayerKey left, LayerKey right) {

			bool leftIsNull = Object.ReferenceEquals(left, null);
			bool rightIsNull = Object.ReferenceEquals(right, null);
			if (leftIsNull || rightIsNull) {
				return (leftIsNull != rightIsNull);
			}

			return (!ReferenceEquals(left.GetLayer(), right.GetLayer()) || (left.GetScale() != right.GetScale()));
		}

		public static bool operator ==(LayerKey left, LayerKey right) {

			bool leftIsNull = Object.ReferenceEquals(left, null);
			bool rightIsNull = Object.ReferenceEquals(right, null);
			if (leftIsNull || rightIsNull) {
				return (leftIsNull == rightIsNull);
			}

			return ReferenceEquals(left.GetLayer(), right.GetLayer()) && (left.GetScale() == right.GetScale());
		}

		public override int GetHashCode() {

			// Equal keys share a layer instance and scale, so they always hash alike. The scale's
			// hash is halved by integer division before it is added.
			return 
				((object)GetLayer())
				.GetHashCode() + (GetScale().GetHashCode() / 2);
		}
	}
}
