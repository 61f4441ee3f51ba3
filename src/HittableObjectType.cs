/// <summary>
/// Wood, Glass and Liquid double as the material ids of the collision sounds (0, 1, 2).
/// </summary>
public enum HittableObjectType
{
	Wood = 0,
	Glass = 1,
	Liquid = 2,
	Metal,
	Soft,
	None,
	Sticky,
	Web
}
