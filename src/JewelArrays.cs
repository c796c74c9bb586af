/*
 * Serializable class with no fields and only an empty constructor.
 */
using System;


[Serializable]
public class JewelArrays {

    public JewelArrays() {

    }
    
}
