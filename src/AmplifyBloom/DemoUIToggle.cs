/*
 * Flips a UI Toggle on each Push action, but only while the toggle is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AmplifyBloom
{
	sealed public class DemoUIToggle : DemoUIElement
	{
		Toggle m_toggle;
		void Start()
		{
			m_toggle = gameObject.GetComponent<Toggle>();
		}
		public override void DoAction( DemoUIElementAction action, params object[] vars )
		{
			if ( !m_toggle.IsInteractable() )
				return;

			if ( action == DemoUIElementAction.Push )
			{
				m_toggle.isOn = !m_toggle.isOn;
			}
		}
	}
}
