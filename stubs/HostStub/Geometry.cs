/*
 * Stand-in for the CAD host's geometry types, as far as the add-in uses them.
 */
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    /// <summary>
    /// A displacement: all that a block reference's transform holds here.
    /// </summary>
    public struct Matrix3d
    {
        public Point3d Translation { get; private set; }

        public static Matrix3d Displacement(Point3d offset)
        {
            return new Matrix3d { Translation = offset };
        }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// The add-in imports this namespace and uses nothing of it.
    /// </summary>
    public struct Color
    {
    }
}
