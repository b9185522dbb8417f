/*
 * Holds one tutorial step row, with each field marked by a CsvTitle attribute naming its column.
 * TutorialManager chooses the step behaviour from type, and it treats -1 in the mask, arrow, tip
 * and showDragImg fields as a signal to leave that element hidden.
 */
using DorvoTo;

public class TutorialData
{
    [CsvTitle("id")]
    public int id;
    [CsvTitle("step")]
    public int step;
    [CsvTitle("type")]
    public int type;
    [CsvTitle("maskPosX")]
    public float maskPosX;
    [CsvTitle("maskPosY")]
    public float maskPosY;
    [CsvTitle("width")]
    public int width;
    [CsvTitle("height")]
    public int height;
    [CsvTitle("tip")]
    public string tip;
    [CsvTitle("tipPosX")]
    public float tipPosX;
    [CsvTitle("tipPosY")]
    public float tipPosY;
    [CsvTitle("arrowPosX")]
    public float arrowPosX;
    [CsvTitle("arrowPosY")]
    public float arrowPosY;
    [CsvTitle("arrowRotZ")]
    public float arrowRotZ;
    [CsvTitle("nextPosX")]
    public float nextPosX;
    [CsvTitle("nextPosZ")]
    public float nextPosZ;
    [CsvTitle("showDragImg")]
    public int showDragImg;
    [CsvTitle("delayTime")]
    public float delayTime;
}
