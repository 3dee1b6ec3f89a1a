/*
 * Base for services that Services creates and immediately calls Setup on.
 */
namespace ValnoNor
{
    using UnityEngine;

    public abstract class AbstractService : MonoBehaviour
    {
        // Methods
        public abstract void Setup();
    }
}
