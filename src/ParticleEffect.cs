/*
 * Wraps a GameObject of particle systems so they can be played, sped up, stopped and hidden as one
 * effect, and optionally made to follow another transform. Attachments live in one static list
 * shared by all effects, and each effect keeps its own slot index in it. Detach fills the gap with
 * the last entry so the list stays packed. UpdateAttachments must be called each frame to move
 * attached effects, and it stops any effect whose parent is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleEffect
{
    private struct Attachment
    {
        public ParticleEffect m_Effect;
        public Transform      m_Parent;
        public Vector3        m_RelativePos;
        public Quaternion     m_RelativeRot;
    }
    private static readonly List<Attachment>  m_Attachements = new List<Attachment>(8);
    private readonly    GameObject            m_Object;
    private readonly    ParticleSystem[]      m_Particles;
    private readonly    Transform             m_XForm;
    /// <summary>
    /// -1 means not attached; any other value is the effect's position in m_Attachements.
    /// </summary>
    private             int                   m_AttachIndex = -1;
    public ParticleEffect(GameObject obj)
    {
        m_Object = obj;
        m_XForm = obj.transform;
        m_Particles = obj.GetComponentsInChildren<ParticleSystem>();
        // The effect stays hidden until Init is called.
        m_Object.SetActive(false);
    }
    public float PlaybackTime
    {
        get
        {
            // Reads only the first system, so an object with no particle systems throws here.
            return m_Particles[0].time;
        }
    }
    public void Attach(Transform parent)
    {
        if (parent != null)
        {
            Attachment attachment;
            // The effect's world matrix expressed in the parent's space, so the effect keeps the
            // place where it is now.
            Matrix4x4 matrix = parent.worldToLocalMatrix * m_XForm.localToWorldMatrix;

            attachment.m_Effect = this;
            attachment.m_Parent = parent;
            Matrix.Decompose(matrix, out attachment.m_RelativePos, out attachment.m_RelativeRot);
            // A second Attach reuses the effect's slot and replaces its parent and offset, so no
            // second entry is added.
            if (m_AttachIndex == -1)
            {
                m_AttachIndex = m_Attachements.Count;
                m_Attachements.Add(attachment);
            }
            else
            {
                m_Attachements[m_AttachIndex] = attachment;
            }
        }
    }
    public void Attach(Transform parent, Vector3 relPos, Quaternion relRot)
    {
        if (parent != null)
        {
            Attachment attachment;

            attachment.m_Effect = this;
            attachment.m_Parent = parent;
            attachment.m_RelativePos = relPos;
            attachment.m_RelativeRot = relRot;
            if (m_AttachIndex == -1)
            {
                m_AttachIndex = m_Attachements.Count;
                m_Attachements.Add(attachment);
            }
            else
            {
                m_Attachements[m_AttachIndex] = attachment;
            }
        }
    }
    public static void  ClearAttachments()
    {
        // Each attached effect forgets its slot, so it can be attached again.
        for (int i = m_Attachements.Count; i > 0; )
        {
            m_Attachements[--i].m_Effect.m_AttachIndex = -1;
        }
        m_Attachements.Clear();
    }
    public void Detach()
    {
        if (m_AttachIndex != -1)
        {
            int lastIndex = m_Attachements.Count - 1;
            
            if (m_AttachIndex < lastIndex)
            {
                // Example: with slots [A, B, C], detaching A moves C into slot 0 and gives C its
                // new index, then drops the last slot, leaving [C, B]. The index is written
                // through m_Effect, which is a reference, so it reaches C even though the list
                // returns a copy of the struct.
                m_Attachements[m_AttachIndex] = m_Attachements[lastIndex];
                m_Attachements[m_AttachIndex].m_Effect.m_AttachIndex = m_AttachIndex;
            }
            m_Attachements.RemoveAt(lastIndex);
            m_AttachIndex = -1;
        }
    }
    public void Done()
    {
        m_Object.SetActive(false);
        Detach();
    }
    public void Init(Vector3 pos, Quaternion rot, float speed)
    {	
        m_Object.SetActive(true);
        m_XForm.position = pos;
        m_XForm.rotation = rot;
        for (int i = m_Particles.Length; i > 0; )
        {
            --i;
            m_Particles[i].playbackSpeed = speed;
            // Each system is played with withChildren false, because the child systems are already
            // in the array themselves.
            m_Particles[i].Play(false);
        }
    }
    public bool IsAttached()
    {
        return m_AttachIndex != -1;
    }
    public bool IsFinished()
    {
        for (int i = m_Particles.Length; i > 0; )
        {
            --i;
            // The effect counts as finished only when no system is alive.
            if (m_Particles[i].IsAlive(false))
            {
                return false;
            }
        }
        return true;
    }
    public void SetSpeed(float speed)
    {
        for (int i = m_Particles.Length; i > 0; )
        {
            --i;
            m_Particles[i].playbackSpeed = speed;
        }
    }
    public void Stop()
    {
        for (int i = m_Particles.Length; i > 0; )
        {
            --i;
            m_Particles[i].Stop(false);
        }
    }
    public static void UpdateAttachments()
    {		
        for (int i = 0; i < m_Attachements.Count; ++i)
        {
            Attachment attachment = m_Attachements[i];
			
            // A destroyed parent compares equal to null in Unity. The effect is then stopped, but
            // its entry stays in the list, so it is stopped again on every call.
            if (attachment.m_Parent != null)
            {
                // TransformPoint applies the parent's scale to the offset, and the rotation is
                // composed with the parent's rotation first.
                attachment.m_Effect.m_XForm.position = attachment.m_Parent.TransformPoint(attachment.m_RelativePos);
                attachment.m_Effect.m_XForm.rotation = attachment.m_Parent.rotation * attachment.m_RelativeRot;
            }
            else
            {
                attachment.m_Effect.Stop();
            }
        }
    }
}
