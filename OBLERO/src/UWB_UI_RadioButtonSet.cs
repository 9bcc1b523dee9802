/*
 * Groups radio buttons and tracks which one is selected in m_CurrentlySelected, clearing the old
 * button's IsSelected when another is picked. A selection can come from a mouse click, a button
 * reference or a label text. Only the click path fires value-changed listeners. Drawing and
 * highlighting are passed to every button in the order they were added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace OBLERO
{
    public class UWB_UI_RadioButtonSet : UWB_UI_Element
    {
        #region Data Members
        /// <summary>
        /// Radio button that is currently selected from set
        /// </summary>
        private UWB_UI_RadioButton m_CurrentlySelected;

        /// <summary>
        /// set of radio buttons
        /// </summary>
        private List<UWB_UI_RadioButton> m_RadioButtons;
        #endregion Data Members

        /// <summary>
        /// Bounds stay empty until the first button is added.
        /// </summary>
        public UWB_UI_RadioButtonSet()
        {
            m_RadioButtons = new List<UWB_UI_RadioButton>();
            m_CurrentlySelected = null;
        }

        /// <summary>
        /// Add a new radio button to set
        /// </summary>
        /// <param name="radioButton"></param>
        public void AddRadioButton(UWB_UI_RadioButton radioButton)
        {
            m_RadioButtons.Add(radioButton);
            // Replaces the bounds with the newest button's rectangle rather than growing them, so
            // they cover only the last button added.
            m_Bounds = radioButton.GetBounds();
        }

        /// <summary>
        /// Removing the selected button clears the selection. A button not in the set is left
        /// alone, because List.Remove just returns false.
        /// </summary>
        public void RemoveRadioButton(UWB_UI_RadioButton radioButton)
        {
            try
            {
                m_RadioButtons.Remove(radioButton);
                if (m_CurrentlySelected == radioButton)
                    m_CurrentlySelected = null;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

        #region UWB_UI_Element Members

        /// <summary>
        /// Each button gets the mouse position, then the base hook runs.
        /// </summary>
        public override void SetHighlighted(Point mousePosition)
        {
            foreach (UWB_UI_RadioButton radioButton in m_RadioButtons)
                radioButton.SetHighlighted(mousePosition);
            base.SetHighlighted(mousePosition);
        }


        /// <summary>
        /// Buttons not in the set are ignored. Picking the current button keeps it selected, and no
        /// listeners fire on this path.
        /// </summary>
        public void SetSelectedRadioButton(UWB_UI_RadioButton radioButton)
        {
            if (m_RadioButtons.Contains(radioButton))
            {
                if (m_CurrentlySelected != null && m_CurrentlySelected != radioButton)
                    m_CurrentlySelected.IsSelected = false;
                m_CurrentlySelected = radioButton;
                m_CurrentlySelected.IsSelected = true;
            }
        }

        /// <summary>
        /// Case-sensitive match on Text. Every other button is cleared, and no match leaves nothing
        /// selected. With duplicate labels, each match is marked and the last one becomes current.
        /// </summary>
        public void SetSelectedRadioButton(string label)
        {
            // find the radio button with a matching text
            m_CurrentlySelected = null;
            foreach (UWB_UI_RadioButton radioButton in m_RadioButtons)
            {
                if (radioButton.Text.Equals(label))
                {
                    radioButton.IsSelected = true;
                    m_CurrentlySelected = radioButton;
                }
                else
                {
                    radioButton.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        public UWB_UI_RadioButton GetSelectedRadioButton()
        {
            return m_CurrentlySelected;
        }

        /// <summary>
        /// The first button whose bounds hold the point wins. Clicking the current button or empty
        /// space changes nothing and fires nothing. Value-changed listeners run only on a real
        /// change.
        /// </summary>
        public override void SetSelected(Point mousePosition)
        {
            // find the radio button that was clicked
            foreach (UWB_UI_RadioButton radioButton in m_RadioButtons)
            {
                if (radioButton.GetBounds().Contains(mousePosition))
                {
                    if (m_CurrentlySelected == radioButton)
                        break;
                    if (m_CurrentlySelected != null)
                        m_CurrentlySelected.IsSelected = false;
                    m_CurrentlySelected = radioButton;
                    m_CurrentlySelected.IsSelected = true;
                    ExecuteValueChangedListeners();
                    break;
                }
            }
        }

        /// <summary>
        /// Draws in insertion order with no visibility check.
        /// </summary>
        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            foreach (UWB_UI_RadioButton radioButton in m_RadioButtons)
                radioButton.Draw(graphics, spriteBatch);
        }
        #endregion UWB_UI_Element Members
    }
}
