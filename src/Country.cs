/*
 * Inspector-set data for a country: a description and an integer risk value.
 */
using UnityEngine;

public class Country : MonoBehaviour
{
    public string description;
    public int countryRisk;
}
