namespace ProjectCore.Controls
{
    /// <summary>
    /// A mutable struct, so reading a Vector from a field or property gives a copy, and setting X
    /// or Y on that copy leaves the stored value unchanged.
    /// </summary>
    internal struct Vector
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">The new X.</param>
        /// <param name="y">The new Y.</param>
        internal Vector(double x, double y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Returns the X.
        /// </summary>
        internal double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Returns the Y.
        /// </summary>
        internal double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        private double _x;

        private double _y;
    }
}
