/*
 * Empty type; a non-null instance marks a load as restoring saved data.
 */
using UnityEngine;
public class BaseStorageGood
{

}
