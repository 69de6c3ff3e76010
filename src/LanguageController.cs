/*
 * Supplies the tutorial's step texts and chooses their language by the system language. The caller
 * gets a new list on each call and reads entries by step index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageController : MonoBehaviour {

	/// <summary>
	/// The 11 tutorial texts in step order, in Russian on a Russian system, else in English.
	/// </summary>
	public List<string> createTutorial () {
		// Compares the enum's name with "Russian". Every other system language, including an
		// unknown one, gets English.
		if (Application.systemLanguage.ToString ().Equals ("Russian")) {
			return new List<string> {
				"Нажмите кнопку двигателя, чтобы запустить его.",
				"Двигайте джойстик: вверх и вниз - набор высоты и снижение, влево и вправо - поворот.",
				"Передвиньте рычаг тяги вверх, чтобы разогнаться и взлететь.",
				"Вы в воздухе: уберите шасси.",
				"Ваши приборы: спидометр, радар, топливо, крен, высота и компас. Пролетайте через зелёные цели, чтобы заправиться.",
				"Здесь шасси, меню, козырьки и верх кабины. Нажмите на козырёк, чтобы открыть или закрыть его.",
				"Топливо на исходе! Пролетите через зелёную цель.",
				"Слишком высоко! Снижайтесь, иначе полёт закончится.",
				"Слишком низко! Наберите высоту, иначе полёт закончится.",
				"Топливо закончилось! Нажмите «продолжить», чтобы лететь дальше.",
				"Поделитесь своим результатом с друзьями."
			};
		}
		// Both lists hold 11 entries in the same step order. An entry's index is its step, so
		// adding or removing a step means changing both lists together.
		return new List<string> {
			"Press the engine button to start the engine.",
			"Move the joystick: up and down to climb and dive, left and right to turn.",
			"Push the throttle up to speed up and take off.",
			"You are in the air: raise the landing gear.",
			"Your instruments: speedometer, radar, fuel, roll, altitude and compass. Fly through the green targets to refuel.",
			"Here are the landing gear, the menu, the visors and the cabin top. Tap a visor to open or close it.",
			"Fuel is low! Fly through the green target.",
			"Too high! Go down or the flight ends.",
			"Too low! Climb or the flight ends.",
			"Out of fuel! Tap continue to fly on.",
			"Share your result with your friends."
		};
	}
}
