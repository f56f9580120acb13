/*
 * Menu states, deactivation modes, and a window contract that exposes its Unity Object.
 */
using UnityEngine;

namespace elbeRo.UI.Menu {
    public enum MenuState {
        Deactivated,
        Pending,
        Active,
    }

	public enum  MenuDeactivationType
	{
        None,
        Deactivate,
        Hide
	}

	public interface IWindow
	{
		Object Object { get; }
	}
}
