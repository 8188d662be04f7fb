/*
 * Distinguishes the two kinds of user: students and teachers.
 */
namespace QuadernoElettronico;

public enum UserType {

    Student,
    Teacher
}
