/*
 * Whenever the tree's value changes, tells the SceneTreeControl to refresh its controls; the
 * handler returns false.
 */
using OBLERO;

namespace XNA_UI_Controls
{
    public class SceneTreeListener:UWB_UI_Listener 
    {
        private SceneTreeControl m_SceneTreeControl;

        public SceneTreeListener(SceneTreeControl sceneTreeControl)
        {
            m_SceneTreeControl=sceneTreeControl;
        }

        public override bool ValueChanged(UWB_UI_Element obj)
        {
            m_SceneTreeControl.UpdateControls();
            return false;
        }
    }
}
