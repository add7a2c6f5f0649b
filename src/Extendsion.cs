/*
 * Converts strings to numbers, logging an error and returning 0 when parsing fails. Also replaces
 * one axis of a Transform's world position or Euler rotation and returns the same Transform so
 * calls can be chained.
 */
using UnityEngine;

public static class Extendsion {

    #region 基元类型的转换
    /// <summary>
    /// TryParse sets value to 0 on failure, so "abc" and null both log and give 0; a real "0" gives
    /// 0 without a log.
    /// </summary>
    public static int ToInt(this string str)
    {
        int value = 0;
        if (! int.TryParse(str, out value))
        {
            Debug.LogError("string format error!!");
        }
        return value;
    }

    /// <summary>
    /// float.TryParse follows the current culture, so "1.5" may fail where the decimal separator is
    /// a comma.
    /// </summary>
    public static float ToFloat(this string str)
    {
        float value = 0;
        if (!float.TryParse(str, out value))
        {
            Debug.LogError("string format error!!");
        }
        return value;
    }

    #endregion


    #region 变换属性设置

    /// <summary>
    /// The new coordinate is an int, so only whole values can be set, while the other two axes keep
    /// their exact values: position (1.5, 2, 3) with SetPosX(4) becomes (4, 2, 3).
    /// </summary>
    public static Transform SetPosX(this Transform tran,int posX)
    {
        Vector3 pos = tran.position;
        tran.position = new Vector3(posX, pos.y, pos.z);
        return tran;
    }

    public static Transform SetPosY(this Transform tran, int posY)
    {
        Vector3 pos = tran.position;
        tran.position = new Vector3(pos.x, posY, pos.z);
        return tran;
    }

    public static Transform SetPosZ(this Transform tran, int posZ)
    {
        Vector3 pos = tran.position;
        tran.position = new Vector3(pos.x, pos.y, posZ);
        return tran;
    }

    /// <summary>
    /// The other two angles are read back from eulerAngles, which Unity may report in another
    /// equivalent form, so they can change in value while the rotation stays the same.
    /// </summary>
    public static Transform SetRotX(this Transform tran, int rotX)
    {
        Vector3 angles = tran.eulerAngles;
        tran.eulerAngles = new Vector3(rotX, angles.y, angles.z);
        return tran;
    }

    public static Transform SetRotY(this Transform tran, int rotY)
    {
        Vector3 angles = tran.eulerAngles;
        tran.eulerAngles = new Vector3(angles.x, rotY, angles.z);
        return tran;
    }

    public static Transform SetRotZ(this Transform tran, int rotZ)
    {
        Vector3 angles = tran.eulerAngles;
        tran.eulerAngles = new Vector3(angles.x, angles.y, rotZ);
        return tran;
    }

    #endregion


}
