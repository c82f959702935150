// Kind of MapDetailPopup, passed as its depth above the list
public enum DetailMapType
{
	SUBAREA = 1,
}
