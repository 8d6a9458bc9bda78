/*
 * Worker save record. XML skips the Building references and writes only their indexes. The setters
 * keep each reference and its index in step, storing -1 when the building is null; for example,
 * SetNewWorkPlace(null) writes WorkPlaceIndex -1.
 */
using System.Xml.Serialization;

[XmlType("WorkerData")]
public class WorkerData
{
    [XmlIgnore]
    public Building WorkPlace { get; private set; }

    [XmlIgnore]
    public Building LivingPlace { get; private set; }

    [XmlAttribute("WorkPlace")]
    public int WorkPlaceIndex;

    [XmlAttribute("LivingPlace")]
    public int LivingPlaceIndex;

    public void SetNewWorkPlace(Building building)
    {
        this.WorkPlace = building;

        if (building != null)
        {
            WorkPlaceIndex = building.Index;
        }
        else
        {
            WorkPlaceIndex = -1;
        }
    }

    public void SetNewLivingPlace(Building building)
    {
        this.LivingPlace = building;

        if (building != null)
        {
            LivingPlaceIndex = building.Index;
        }
        else
        {
            LivingPlaceIndex = -1;
        }
    }
}
