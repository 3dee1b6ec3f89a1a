using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ValnoNor;
using Scaffolding;

/// <summary>
/// Overlay that asks a sum with one hidden operand; a correct answer runs the supplied callback or
/// moves to the parents area, three wrong answers close it.
/// </summary>
public class ParentsGate : AbstractView
{
	// Range of the first number in the sum
	const int MIN_NUMBER = 5;
	const int MAX_NUMBER = 20;
	const int TOTAL_NUM_BUTTONS = 9;
	
	// Random generation numbers
	int _num1;
	int _num2;
	int _sum;
	
	// How many tries user can try
	const int MAX_NUM_TRIES = 3;
	int _numTries = 0;
	
	// Operation used in the sum
	int _operation;
	
	// Texts on holder
	Text _num1Text;
	Text _num2Text;
	Text _operatorText;
	Text _equalsText;
	Text _sumText;
	
	List<AbstractButton> _numberButtons;
	Type _viewToOpenOnClose;
	Action _completeCallback;

	public ParentsGate()
	{
	}
	
	// Prepare required components
	public override void Setup(ViewManagerBase manager)
	{
		base.Setup (manager);
		
		GetText();
		GetNumberButtons();
		
		// Create the sum that we're going to ask to figure out
		CreateSum();
	}
	
	public override void OnShowStart(SObject data)
	{
		if (data != null && data.HasKey("CompleteCallback"))
		{
			_completeCallback = data.GetAction("CompleteCallback");
		}
		
		base.OnShowStart(data);
	}
	
	public override void OnShowComplete()
	{
		base.OnShowComplete();
		GetButtonForName("CloseButton").AddButtonPressedHandlerNoButton(CloseOverlay);
	}
	
	// Collection of buttons used for choice of numbers
	void GetNumberButtons()
	{
		_numberButtons = new List<AbstractButton>();
		
		for (int i = 0; i < TOTAL_NUM_BUTTONS; i++)
		{
			AbstractButton button = transform.Find("Canvas/panel/Controls/InputButtons/InputButton" + (i+1)).GetComponent<AbstractButton>();
			button.AddButtonPressedHandler(HandleButtonPressed);
			_numberButtons.Add(button);
		}
	}

	// Gets all the texts required
	void GetText()
	{
		_num1Text = transform.Find("Canvas/panel/Controls/Sum/Num1Text").GetComponent<Text>();
		_num2Text = transform.Find("Canvas/panel/Controls/Sum/Num2Text").GetComponent<Text>();
		_sumText = transform.Find("Canvas/panel/Controls/Sum/SumText").GetComponent<Text>();
		_operatorText = transform.Find("Canvas/panel/Controls/Sum/OperatorText").GetComponent<Text>();
	}
	
	// Creating sum for user to figure out
	void CreateSum()
	{
		// Randomly choosing the operation
		_operation = UnityEngine.Random.Range(0, 2);
		
		// Randomly choosing the numbers in a sum
		if (_operation == 0)
		{
			// Random.Range with ints excludes the upper bound, so the first number is 5 to 19 and
			// the second 1 to 8.
			_num1 = UnityEngine.Random.Range(MIN_NUMBER, MAX_NUMBER);
			_num2 = UnityEngine.Random.Range(1, 9);
			_sum = _num1 + _num2;
			_operatorText.text = "+";
		}	
		
		else
		{
			_num1 = UnityEngine.Random.Range(MIN_NUMBER, MAX_NUMBER);
			// For subtraction the second number is 1 to _num1-2 capped at 9, so the result stays
			// at least 2, e.g. 12 - 9 = 3.
			_num2 = UnityEngine.Random.Range(1, _num1-1);
			if (_num2 > 9)
				_num2 = 9;
			_sum = _num1 - _num2;
			_operatorText.text = "-";
		}
		
		_num1Text.text = _num1 + "";
		// The hidden operand shows "?" and NumberChosen accepts input only while that placeholder
		// is shown.
		_num2Text.text = "?";
		_sumText.text = _sum + "";
	}
	
	// When a number is pressed
	void HandleButtonPressed (AbstractButton button)
	{
		string selectedNumber = button.transform.Find("Button/Text").GetComponent<Text>().text;
		NumberChosen(selectedNumber);
	}
	
	// Receiving the chosen number in the sum
	protected void NumberChosen(string num)
	{
		// Ignores further presses after one digit is picked, until a new sum resets the text to
		// "?".
		if (_num2Text.text != "?")
			return;
		else
			_num2Text.text= num;
		
		StartCoroutine(WaitThenValidateSum());	
	}
	
	// Wait a short amount and then see if the user got it right
	protected IEnumerator WaitThenValidateSum()
	{
		ToggleEnabledInputs(false);
		// Inputs stay disabled during the delay so the chosen digit stays visible and can't be
		// changed before validation.
		yield return new WaitForSeconds(0.3f);
		ToggleEnabledInputs(true);
		
		ValidateSum();
	}
	
	// See whether the associated numbers in the sum are correct
	void ValidateSum()
	{
		// Correctly answered
		if (_num2Text.text == _num2.ToString())
		{
			// A caller-supplied callback replaces the default move to the parents area and is also
			// responsible for closing this overlay.
			if (_completeCallback != null)
				_completeCallback();
			else
			{
				Services.Scene.MoveToScene(SBScene.ParentsArea);
				Services.Sound.SFXChannel.StopAll();
				Services.Sound.BGChannel.StopAll();
				Services.Sound.VOChannel.StopAll();
				ForceCloseOverlay();
			}
		}
		
		// Wrong answer
		else
		{
			_numTries++;
			if (_numTries >= MAX_NUM_TRIES)
			{
				CloseOverlay();
			}
			else
			{
				// A new sum also resets the hidden operand to "?", letting the next try be
				// entered.
				CreateSum();
			}
		}
		
	}

	void CloseOverlay()
	{
		RequestOverlayClose<ParentsGate>();
		Services.Tracking.LogPopupEvent(this, "optionClose");
	}

	void ForceCloseOverlay()
	{
		RequestOverlayForceClose<ParentsGate>();
		
		// Unpauses only when the pause menu is not underneath, since that menu keeps the game
		// paused.
		if (!Services.View.IsOverlayShowing<PauseOverlay>())
		{
			Services.State.PauseGame(false);
		}
	}
	
	public override void OnHideStart()
	{
		base.OnHideStart();
	}
	
	public override void OnHideComplete()
	{
		base.OnHideComplete();
		if (!Services.View.IsOverlayShowing<PauseOverlay>())
		{
			Services.State.PauseGame(false);
			Services.View.GetOverlay<UIOverlay>().ToggleEnabledInputs(true);
		}	
	}
}
