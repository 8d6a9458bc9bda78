/*
 * Gives a renderer the same material in every slot. The material is either passed in or a default
 * loaded by name from the unit materials at high quality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialAssigner : MonoBehaviour
{
    [SerializeField] private GameObject _renderEntity;
    [SerializeField] private string _defaultMaterial;
    [SerializeField] private int _materialsCount = 1;

    public void AssignMaterial(Material material)
    {
        if (_renderEntity == null)
        {
            throw new Exception("Render Entity was not assigned at: " + gameObject.name);
        }

        var list = new List<Material>();
        // The number of slots comes from _materialsCount, not from the renderer's current
        // materials.
        for (int i = 0; i < _materialsCount; i++)
        {
            list.Add(material);
        }
        
        _renderEntity.GetComponent<Renderer>().materials = list.ToArray();
    }

    public void AssignDefaultMaterial()
    {
        // A null or empty name leaves the materials unchanged.
        if (string.IsNullOrEmpty(_defaultMaterial))
        {
            return;
        }

        var loader = new ResourceLoader();

        AssignMaterial(loader.LoadColdMaterial(MaterialType.Units, TexturesQuality.High, _defaultMaterial));
    }
}
