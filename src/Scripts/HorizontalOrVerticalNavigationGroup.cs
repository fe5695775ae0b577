/*
 * On start, gives every Selectable under this object explicit navigation along the layout's axis,
 * so moving up/down or left/right steps to the previous or next item. The first and last items
 * link to each other unless wrap is off. Directions that don't match the layout's axis are
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalOrVerticalLayoutGroup))]
public class HorizontalOrVerticalNavigationGroup : MonoBehaviour {

	public bool wrap;

	HorizontalOrVerticalLayoutGroup layoutGroup;
	bool vertical, horizontal;
	
	void Start () {
		layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
		// The types are compared exactly, so a subclass of either layout sets neither flag, and
		// all four directions end up null.
		vertical = layoutGroup.GetType() == typeof(VerticalLayoutGroup);
		horizontal = layoutGroup.GetType() == typeof(HorizontalLayoutGroup);

		SetNavigation();
	}
	
	void SetNavigation () {
		Selectable[] selectables = GetComponentsInChildren<Selectable>();

		// Link each selectable to its neighbours along the layout direction
		for(int i = 0; i < selectables.Length; ++i) {
			// Adding Length before the modulo keeps the index non-negative. With 4 items, i=0
			// gives before=(0+3)%4=3, and i=3 gives after=0. A single item points to itself.
			int before = (i + selectables.Length - 1) % selectables.Length;
			int after = (i+1) % selectables.Length;

			// Navigation is a struct, so this edits a copy that only takes effect when it is
			// assigned back below.
			Navigation navigation = selectables[i].navigation;
			navigation.mode = Navigation.Mode.Explicit;
			navigation.selectOnUp = vertical ? selectables[before] : null;
			navigation.selectOnDown = vertical ? selectables[after] : null;
			navigation.selectOnLeft = horizontal ? selectables[before] : null;
			navigation.selectOnRight = horizontal ? selectables[after] : null;

			selectables[i].navigation = navigation;
		}

		// If not wrap, then connect the ends to null.
		if(!wrap && selectables.Length > 0) {
			Navigation n = selectables[0].navigation;
			n.selectOnUp = null;
			n.selectOnLeft = null;
			selectables[0].navigation = n;

			n = selectables[selectables.Length-1].navigation;
			n.selectOnDown = null;
			n.selectOnRight = null;
			selectables[selectables.Length-1].navigation = n;
		}
	}
}
