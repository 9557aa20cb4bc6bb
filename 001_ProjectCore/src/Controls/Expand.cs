using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ProjectCore.Controls {
	public static class Expand {
		/// <summary>
		/// Walks up the visual tree from the focused element, so this is true when f or any element
		/// inside it has focus, and false when nothing is focused.
		/// </summary>
		public static bool HasFocus(this FrameworkElement f) {
			for (var current = FocusManager.GetFocusedElement() as DependencyObject; current != null; current = VisualTreeHelper.GetParent(current)) {
				if (object.ReferenceEquals(current, f)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Clamps offset into [0, extent - viewport]. The zero check runs last, so content smaller
		/// than the viewport gives 0; e.g. extent 300 and viewport 500 give 0, not -200.
		/// </summary>
		public static double CoerceOffset(double offset, double extent, double viewport) {
			if (offset > extent - viewport) {
				offset = extent - viewport;
			}
			if (offset < 0) {
				offset = 0;
			}
			return offset;
		}

		public static double ValidateInputOffset(double offset) {
			if (System.Double.IsNaN(offset)) {
				throw new ArgumentOutOfRangeException("offset");
			}

			// Negative offsets are not stored; they are treated as zero.
			return Math.Max(0, offset);
		}

		/// <summary>
		/// Returns the new top of the viewport. E.g. view 0-100 and child 150-180: cond2 holds,
		/// cond3 does not, so the result is 180 - 100 = 80.
		/// </summary>
		public static double ComputeScrollOffsetWithMinimalScroll(
            double topView,
            double bottomView,
            double topChild,
            double bottomChild) {
			// # CHILD POSITION    CHILD SIZE      SCROLL   REMEDY
			// 1 Above viewport    <= viewport     Down     Align top
			// 2 Above viewport    > viewport      Down     Align bottom
			// 3 Below viewport    <= viewport     Up       Align bottom
			// 4 Below viewport    > viewport      Up       Align top
			// 5 Spanning viewport do nothing

			bool cond1 = DoubleUtil.LessThan(topChild, topView) && DoubleUtil.LessThan(bottomChild, bottomView);
			bool cond2 = DoubleUtil.GreaterThan(bottomChild, bottomView) && DoubleUtil.GreaterThan(topChild, topView);
			// A plain comparison, so a child exactly as tall as the viewport counts as fitting.
			bool cond3 = (bottomChild - topChild) > (bottomView - topView);

			if (cond1 && !cond3 || // Case 1
                cond2 && cond3) {
                // Case 4
                return topChild; // Align top
			} else if (
				  cond2 && !cond3 || // Case 2
				  cond1 && cond3) { // Case 3
				return bottomChild - (bottomView - topView); // Align bottom
			} else {
                // Case 5
                return topView; // do nothing
			}
		}
	}
}
