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
            entityData = AssetNamed(entityData);
        }

        // The asset under Resources that a level file's data names, or that data when it names none.
        protected static T AssetNamed<T>(T data) where T : AbstractAssetData
        {
            if (data == null || string.IsNullOrEmpty(data.dataName)) return data;
            return AbstractAssetDataLoader.GetData<T>(data.dataName) ?? data;
        }

        public virtual void Init(AbstractAssetData data)
        {
            entityData = data;
        }
    }
}
