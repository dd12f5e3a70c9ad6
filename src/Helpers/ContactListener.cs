/*
 * Records Box2D fixture pairs as contacts start and end: BeginContact adds a pair to _contacts,
 * and EndContact removes matching pairs from _contacts and queues them in _endContacts. Each list
 * has its own lock, and GetContactLock exposes the _contacts lock so outside readers can iterate
 * under it. ClearList empties only the ended list, while _contacts shrinks only through
 * EndContact. PreSolve and PostSolve are empty.
 */
using Box2D.Dynamics;
using Box2D.Collision;
using System.Collections.Generic;
using Box2D.Dynamics.Contacts;

namespace Obnelio.ToadsWorld.Helpers
{
    /// <summary>
    /// Contact is a struct, so reading it from a list gives a copy; the fixtures it refers to are
    /// not copied.
    /// </summary>
    public struct Contact
    {
        public b2Fixture FixtureA { get; set; }
        public b2Fixture FixtureB { get; set; }
    }

    public class ContactListener : b2ContactListener
    {
        /// <summary>
        /// Readers of this list should hold the lock from GetContactLock, because BeginContact and
        /// EndContact change it under that lock.
        /// </summary>
        public List<Contact> _contacts { get; set; }
        public List<Contact> _endContacts { get; set; }

        private object _lockContacts = new object();
        private object _lockEndContacts = new object();

        public ContactListener() : base()
        {
            _contacts = new List<Contact>();
            _endContacts = new List<Contact>();
        }

        public override void BeginContact(b2Contact b2Contact)
        {
            Contact contact = new Contact();
            contact.FixtureA = b2Contact.GetFixtureA();
            contact.FixtureB = b2Contact.GetFixtureB();

            lock (_lockContacts)
            {
                _contacts.Add(contact);
            }
        }

        public override void EndContact(b2Contact b2Contact)
        {
            Contact contact = new Contact();
            contact.FixtureA = b2Contact.GetFixtureA();
            contact.FixtureB = b2Contact.GetFixtureB();

            lock (_lockContacts)
            {
                // A pair is removed only when FixtureA and FixtureB match in the same order, and
                // duplicates of that pair are all removed.
                _contacts.RemoveAll(x => x.FixtureA == contact.FixtureA && x.FixtureB == contact.FixtureB);
            }

            lock (_lockEndContacts)
            {
                _endContacts.Add(contact);
            }
        }

        public override void PreSolve(b2Contact contact, b2Manifold oldManifold)
        {
            
        }

        public override void PostSolve(b2Contact contact, ref b2ContactImpulse impulse)
        {
            
        }

        public void ClearList()
        {
            lock (_lockEndContacts)
            {
                _endContacts.Clear();
            }
        }

        /// <summary>
        /// Returns the _contacts lock only; _endContacts uses a separate lock that is not exposed.
        /// </summary>
        public object GetContactLock()
        {
            return _lockContacts;
        }
    }
}
