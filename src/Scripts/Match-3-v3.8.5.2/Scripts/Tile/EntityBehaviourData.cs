// The level data of one board object: what it is (entityData), where it sits and how many cells it covers.
using System;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class EntityBehaviourData
    {
        public AbstractAssetData entityData;
        public int col;
        public int row;
        public int width = 1;
        public int height = 1;

        // The name of what this is ("None" when empty), as the level tools list it.
        public string EntityDataName
        {
            get
            {
                if (entityData == null) return "None";
                return string.IsNullOrEmpty(entityData.dataName) ? entityData.name : entityData.dataName;
            }
        }

        public virtual Sprite Sprite
        {
            get { return entityData != null ? entityData.Sprite : null; }
        }

        // A level file names the asset (its dataName); the asset is the one under Resources.
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            if (entityData != null && !string.IsNullOrEmpty(entityData.dataName))
                entityData = AbstractAssetDataLoader.GetData<AbstractAssetData>(entityData.dataName) ?? entityData;
        }

        public virtual void Init(AbstractAssetData data)
        {
            entityData = data;
        }
    }
}
