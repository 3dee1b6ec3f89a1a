/*
 * Base for snowball mini-game sections: StartSection raises the _sectionActive flag that
 * subclasses check on each update, and CompleteSection lowers it and notifies any SectionComplete
 * subscribers.
 */
using UnityEngine;

public class SnowballGameSection : ValnoNor.ScaryBehaviour
{
    #region Events
    public delegate void SnowballGameSectionEvent();
    public event SnowballGameSectionEvent SectionComplete;
    #endregion

   protected bool _sectionActive;

   public virtual void StartSection()
   {
       _sectionActive = true;
   }

   public virtual void CompleteSection()
   {
       _sectionActive = false;
       if(SectionComplete != null)
       {
           SectionComplete();
           Debug.LogError("COMPLETE");
       }
   }
}
