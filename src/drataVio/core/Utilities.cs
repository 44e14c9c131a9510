/*
 * Static helpers for UI input checks, duration and date text, compact number formatting and sizing
 * grid-based scroll content. The text helpers take words such as number suffixes, "today" and
 * "yesterday" from Models.i18n, so localization must be loaded before they are called.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace drataVio.core {
	public static class Utilities {
		
		public static bool IsNonUIClick () {
			// True only for a single touch that just ended, with no UI element selected and the
			// pointer not over any UI.
			return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && !EventSystem.current.currentSelectedGameObject && !IsPointerOverUIObject();
		}
		
		public static bool IsPointerOverUIObject() {
			PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
			// Raycasts from the mouse position against the event system's raycasters; any hit
			// counts as over UI.
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}
		
		/// <summary>
		/// Shows the two largest units: 1 day 3 hours 20 minutes gives "01d 03h", 45 minutes 7
		/// seconds gives "45m 07s", and 150 days gives "150d"; zero or negative gives "00m 00s".
		/// </summary>
		public static string FormatTime (TimeSpan ts) { 
			if (ts.TotalSeconds <= 0) {
				return "00m 00s";
			}

			if (ts.Days >= 100) {
				return string.Format("{0}d", ts.Days);
			}

			if (ts.Days >= 1) {
				return string.Format("{0:00}d {1:00}h", ts.Days, ts.Hours);
			}

			if (ts.Hours >= 1) { 
				return string.Format("{0:00}h {1:00}m", ts.Hours, ts.Minutes);
			}
			
			return string.Format("{0:00}m {1:00}s", ts.Minutes, ts.Seconds);
		}
		
		/// <summary>
		/// Example: 3725 seconds is 1 h 2 min 5 s and gives "01h 02m".
		/// </summary>
		public static string FormatTime (double seconds) { 
			if (seconds <= 0) {
				return "00m 00s";
			}
			return FormatTime(TimeSpan.FromSeconds(seconds));
		}

		/// <summary>
		/// Compares against the local DateTime.Today, so dt should be local time; older dates use
		/// the culture's general date-time pattern without a prefix.
		/// </summary>
		public static string GetNaturalTime (DateTime dt) {
			string time = dt.ToString("t");
			
			if (dt.Date == DateTime.Today) {
				time = Models.i18n.Get("today") + " " + time;
			} else if (dt.Date == DateTime.Today.Date - TimeSpan.FromDays(1)) {
				time = Models.i18n.Get("yesterday") + " " + time;
			} else {
				time = dt.ToString("g");
			}

			return time;
		}
		
		public static string ShortNum (int num, bool signed = false) {
			// Holds the absolute value despite its name; int.MinValue makes Math.Abs throw
			// OverflowException.
			int signedNum = Math.Abs(num);

			// Below 1000 the number is printed in full: 42 with signed gives "+42", and -5 keeps
			// its own minus sign.
			if (signedNum < 1000) {
				string signedString = num > 0 ? "+" : string.Empty;

				return (signed ? signedString : string.Empty) + num.ToString("N0");
			}
			
			double number = signedNum;
			string suffix;
			
			if (signedNum < 1000000) {
				number *= 0.001;
				suffix = Models.i18n.Get("shortNum_thousand");
			} else if (signedNum < 1000000000) {
				number *= 0.000001;
				suffix = Models.i18n.Get("shortNum_million");
			} else {
				number *= 0.000000001;
				suffix = Models.i18n.Get("shortNum_billion");
			}

			string shortNumString;

			// Truncates rather than rounds: 1,234,567 gives "1.23" plus the million suffix, 45,678
			// gives "45.6" plus the thousand suffix, and 987,654 gives "987" plus the thousand
			// suffix.
			if (number < 10) {
				shortNumString = string.Format("{0:F2}{1}", Math.Floor(number * 100) * 0.01, suffix);
			} else if (number < 100) {
				shortNumString = string.Format("{0:F1}{1}", Math.Floor(number * 10) * 0.1, suffix);
			} else {
				shortNumString = string.Format("{0:F0}{1}", Math.Floor(number), suffix);
			}

			// Restores the sign lost by taking the absolute value; "+" appears only when signed is
			// set.
			return (num < 0 ? "-" : signed && num > 0 ? "+" : string.Empty) + shortNumString;
		}
		
		/// <summary>
		/// Sizes the content for items in one column: n cells plus n-1 gaps, so 3 cells of 100 with
		/// spacing 10 gives 320. The scrollable must be a GridLayoutGroup. An empty collection
		/// returns 0 and leaves the layout untouched.
		/// </summary>
		public static float UpdateScrollableHeight<T>(LayoutGroup scrollable, ICollection<T> items) {
			if (items.Count == 0) {
				return 0;
			}

			GridLayoutGroup glg = scrollable as GridLayoutGroup;
			float contentHeight = (float) (items.Count * glg.cellSize.y + (items.Count - 1) * glg.spacing.y);
			
			RectTransform rt = scrollable.transform as RectTransform;
			rt.sizeDelta = new Vector2(rt.rect.width, contentHeight);
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -rt.rect.height * 0.5F);

			return contentHeight;
		}
		
		/// <summary>
		/// Same sum along the width, for items in one row.
		/// </summary>
		public static float UpdateScrollableWidth<T>(LayoutGroup scrollable, ICollection<T> items) {
			if (items.Count == 0) {
				return 0;
			}
			
			GridLayoutGroup glg = scrollable as GridLayoutGroup;
			float contentWidth = (float) (items.Count * glg.cellSize.x + (items.Count - 1) * glg.spacing.x);
			
			RectTransform rt = scrollable.transform as RectTransform;
			rt.sizeDelta = new Vector2(contentWidth, rt.rect.height);
			rt.anchoredPosition = new Vector2(rt.rect.width * 0.5F, rt.anchoredPosition.y);
			
			return contentWidth;
		}
	}
	
}
