/*
 * Moves a UI Slider in response to demo Slide actions, and ignores every action while the slider
 * is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AmplifyBloom
{
	sealed public class DemoUISlider : DemoUIElement
	{
		public bool SingleStep = false;

		Slider m_slider;

		bool m_lastStep;

		void Start()
		{
			m_slider = gameObject.GetComponent<Slider>();
		}

		public override void DoAction( DemoUIElementAction action, params object[] vars )
		{
			if ( !m_slider.IsInteractable() )
				return;

			if ( action == DemoUIElementAction.Slide )
			{
				var x = ( (float)vars[ 0 ] );
				// With SingleStep, only the first Slide after each Idle applies, because
				// m_lastStep stays set until Idle clears it.
				if ( SingleStep )
				{
					if ( m_lastStep )
						return;
					m_lastStep = true;
				}

				// Whole-number sliders move one step in the input's direction, so x = 0.3 and x =
				// 5 both add 1.
				if ( m_slider.wholeNumbers )
				{
					if ( x > 0 )
						m_slider.value++;
					else if ( x < 0 )
						m_slider.value--;
				}
				else
				{
					m_slider.value += x;
				}
			}
		}
		public override void Idle()
		{
			m_lastStep = false;
		}
	}
}
