/// <summary>
/// Background scenes numbered from 0, with Any at 12 and Dorm at 13.
/// </summary>
public enum Backgrounds
{
	PetersHouseExterior,
	PetersHouseInterior,
	PetersBedroom,
	McGregorsGarden1,
	McGregorsGarden2,
	McGregorsGarden3,
	SecretTreehouseExterior,
	TreehouseBase,
	WoodlandStream,
	RiverbankJeremyFisher,
	BenjaminsHouse,
	MrTodsHouse,
	Any,
	Dorm
};
