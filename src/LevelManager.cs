/*
 * Builds the paged level-select screen and stores each level's status in PlayerPrefsX under
 * "levelInfo__" plus the level index. InitSelectLevelItems splits the level list into pages,
 * creates a page for each chunk and an item for each level with its status, and shows only the
 * saved selected page. The page buttons switch the visible page and save it. GameplayManager calls
 * SetLevelCompleted, UnlockNextLevel and SetNextLevel when a level is won.
 */
using UnityEngine;
using CyneVik.GameConstructor;


public class LevelManager : Singleton<LevelManager>
{
	public RectTransform pagesContainer;

	public int countLevelItemsPerPage = 24;

	[SerializeField]
	public GameObject pagePrefab;
	[SerializeField]
	public GameObject levelItemPrefab;

	[SerializeField]
	[Header("Buttons")]
	public GameObject nextPageButton;
	[SerializeField]
	public GameObject prevPageButton;

	private int selectedPage;
	private Level[][] pagesLevel;

	private GameObject[] pages;

	public void InitSelectLevelItems()
	{
		// Godmode opens every locked level. The loop starts at 1 because level 0 is open by
		// default.
		if (SingletonPrefab<GameConstructor>.Instance.godmode)
		{
			for (int i = 1; i < Singleton<Levels>.Instance.levels.Count; i++)
			{
				if (GetLevelStatus(i) == StatusLevel.Locked)
					UnlockLevel(i);
			}
		}

		selectedPage = PlayerPrefsX.GetInt("selectedPage", 0);
		// This runs each time the select panel opens, so the old pages are cleared before
		// rebuilding.
		Utils.ClearTransform(pagesContainer);

		pagesLevel = Singleton<Levels>.Instance.levels.ToArray().Split(countLevelItemsPerPage);
		pages = new GameObject[pagesLevel.Length];
		for (int i = 0; i < pagesLevel.Length; i++)
		{
			Transform t = CreatePage(i);
			for (int j = 0; j < pagesLevel[i].Length; j++)
			{
				GameObject go = Instantiate<GameObject>(levelItemPrefab);
				go.transform.SetParent(t, false);
				// Gives the global level index from page and slot, assuming every page before the
				// last is full: page 1, slot 3 with 24 per page gives 27.
				int index = j + i * countLevelItemsPerPage;
				go.GetComponent<LevelItemPrefab>().UpdateLevelInfo(index, GetLevelStatus(index));
			}
		}

		CheckPrevNextButtonVisible();
	}

	private Transform CreatePage(int indexPage)
	{

		GameObject go = Instantiate<GameObject>(pagePrefab);
		go.name = "Page " + (indexPage + 1);
		go.transform.SetParent(pagesContainer, false);
		// Only the saved page is active; the other pages are built but hidden.
		go.SetActive(indexPage == selectedPage);
		pages[indexPage] = go;
		go.GetComponent<PageItemPrefab>().UpdateText(indexPage);

		return go.GetComponent<PageItemPrefab>().levelContainer.transform;
	}

	public void NextPageLevel()
	{
		pages[selectedPage].SetActive(false);
		// Clamping makes a click on the last page a no-op; the same holds for the first page in
		// PrevLevelPage.
		selectedPage = Mathf.Clamp(selectedPage + 1, 0, pagesLevel.Length - 1);
		PlayerPrefsX.SetInt("selectedPage", selectedPage);
		pages[selectedPage].SetActive(true);
		CheckPrevNextButtonVisible();
	}

	public void PrevLevelPage()
	{
		pages[selectedPage].gameObject.SetActive(false);
		selectedPage = Mathf.Clamp(selectedPage - 1, 0, pagesLevel.Length - 1);
		PlayerPrefsX.SetInt("selectedPage", selectedPage);
		pages[selectedPage].gameObject.SetActive(true);
		CheckPrevNextButtonVisible();
	}

	private void CheckPrevNextButtonVisible()
	{
		// Each arrow swaps between its active and passive child. With a single page, both arrows
		// show passive.
		prevPageButton.transform.Find("ArrowActive").gameObject.SetActive(selectedPage != 0);
		prevPageButton.transform.Find("ArrowPassive").gameObject.SetActive(selectedPage == 0);

		nextPageButton.transform.Find("ArrowActive").gameObject.SetActive(selectedPage != pagesLevel.Length - 1);
		nextPageButton.transform.Find("ArrowPassive").gameObject.SetActive(selectedPage == pagesLevel.Length - 1);

	}


	public void SetLevelCompleted(int indexLevel)
	{
		PlayerPrefsX.SetInt("levelInfo__" + indexLevel, (int)StatusLevel.Complete);
	}

	public StatusLevel GetLevelStatus(int indexLevel)
	{
		// Unsaved levels default to Open for the first and Locked for the rest; SetLevelCompleted
		// writes Complete.
		return (StatusLevel)PlayerPrefsX.GetInt("levelInfo__" + indexLevel, (int)(indexLevel == 0 ? StatusLevel.Open : StatusLevel.Locked));
	}

	public void UnlockNextLevel()
	{
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");
		currentLevel = currentLevel + 1;
		UnlockLevel(currentLevel);
	}

	public void UnlockLevel(int indexLevel)
	{
		// Indexes past the end clamp to the last level, and only a Locked level becomes Open, so a
		// Complete level is never downgraded.
		int indexNextLevel = Mathf.Clamp(indexLevel, 0, Singleton<Levels>.Instance.levels.Count - 1);

		if (GetLevelStatus(indexNextLevel) == StatusLevel.Locked)
		{
			PlayerPrefsX.SetInt("levelInfo__" + indexNextLevel, (int)StatusLevel.Open);
		}
	}

	public void SetNextLevel()
	{
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");
		// Stays on the last level when it is already selected.
		currentLevel = Mathf.Clamp(currentLevel + 1, 0, Singleton<Levels>.Instance.levels.Count - 1);
		PlayerPrefsX.SetInt("selectedLevel", currentLevel);
	}
}
