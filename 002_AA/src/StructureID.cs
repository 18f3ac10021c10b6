/// <summary>
/// Structure types (fields, piers, platforms, signs). None is the default.
/// </summary>
public enum StructureID
{
	None,
	Cow_Field,
	Sheep_Field,
	Train_Platform,
	Wheat_Field,
	Vegetable_Field,
	Pier,
	Cocoa_Farm_Field,
	One_Way_Sign,
	Orchard_Field,
	Rice_Paddy_Field
}
