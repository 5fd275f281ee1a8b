// Each scene by its build index
public enum LevelTypes {
	SelectMission,
	Farm,
	Village,
	Town,
	City,
	Capital
}
