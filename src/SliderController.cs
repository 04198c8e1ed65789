using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script of a switch-like Slider: off is 0, on is 1.
/// </summary>
public class SliderController : MonoBehaviour 
{
	// Lleva el interruptor al valor recien cargado de la db en su Slider
	public void UpdatePositionSliderDB()
	{
		// Se toma aqui y no en Awake: se llama desde el Awake de PerfilArtista
		Slider slider = GetComponent<Slider>();
		slider.value = slider.value >= 0.5f ? 1f : 0f;
	}
}
