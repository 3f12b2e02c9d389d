/*
 * Lists the shapes; each name becomes the created object's name and picks its collider.
 */
namespace PrimitivePlus
{
	public enum PrimitivePlusType
	{
		Arch,
		Capsule,
		Corner,
		Cube,
		Cylinder,
		Diamond,
		Disc,
		Doughnut,
		Heart,
		Hemisphere,
		HoleyCube,
		Plane,
		Prism,
		PyramidFour,
		PyramidSix,
		Ramp,
		RevolvedShield,
		SemiCylinder,
		SimpleShield,
		Sphere,
		Stairs,
		Triangle
	}

}
